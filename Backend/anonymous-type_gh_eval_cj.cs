/*
 * Unpacks the bundled front end into the web root and injects backend connection details into its
 * index page. InitAsync starts InitializeWebAppAsync on a background task and returns at once.
 * That method stops on Linux or when the web-app folder already exists; otherwise it copies
 * ../app.asar to a temp file, extracts it, patches frontend/index.html through TryPatchAsync, then
 * moves the frontend folder into place, copying if the move fails.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VeltaZa.WebApp;
using VeltaZa.WebApp.AsarSharp;
using Priravio.Globalization;
using VeltaZa.Backend.Startup;

// ReSharper disable once CheckNamespace
internal class WebAppConstants
{
    public const string WebAppDirName = "web-app";
    public const string IndexFileName = "index.html";
    public const string Index2FileName = "index2.html";
}

internal class WebAppManager : IAsyncInitService, IWebAppManager
{
    private readonly ILocalize webAppFileStorage;
    private readonly IWebHostEnvironment webHostEnvironment;
    private readonly ILogger logger;
    private readonly IOptions<StartupOption> startupConfiguration;

    public WebAppManager(
        IWebHostEnvironment webHostEnvironment,
        ILocalize<WebAppManager> webAppFileStorageProvider,
        ILogger<WebAppManager> logger,
        IOptions<StartupOption> startupConfiguration
    )
    {
        this.webHostEnvironment = webHostEnvironment;
        webAppFileStorage = webAppFileStorageProvider;
        this.logger = logger;
        this.startupConfiguration = startupConfiguration;
    }

    public Task InitAsync(IServiceScopeContext index)
    {
        // The background task is not awaited, so InitAsync completes whether or not initialization
        // later succeeds.
        Task.Run(InitializeWebAppAsync);
        return Task.CompletedTask;
    }

    private async Task InitializeWebAppAsync()
    {
        // WebRootPath or {ContentRootPath}/wwwroot
        var webRootPath = webHostEnvironment.WebRootPath ?? Path.Combine(webHostEnvironment.ContentRootPath, "wwwroot");
        var webAppDir = Path.Combine(webRootPath, WebAppConstants.WebAppDirName);

        // On Linux the method returns before touching the file system, so no web-app folder is
        // created.
        if (OperatingSystemInfo.IsRunningOnLinux())
        {
            return;
        }

        // An existing folder counts as initialized; its contents are not compared with the asar,
        // so a newer asar is not extracted while the folder exists.
        if (Directory.Exists(webAppDir))
        {
            logger.LogInformation("[WebAppManager] {WebAppDir} OK", webAppDir);
            return;
        }

        logger.LogInformation("[WebAppManager] {WebAppDir} init", webAppDir);
        if (!Directory.Exists(webRootPath))
        {
            Directory.CreateDirectory(webRootPath);
        }

        // The asar is looked up one level above the content root, not under the web root.
        var webAppAsarFilePath = Path.Combine(webHostEnvironment.ContentRootPath, "../app.asar");
        var newWebAppInAsar = File.Exists(webAppAsarFilePath);
        if (!newWebAppInAsar)
        {
            logger.LogWarning("[WebAppManager] WebApp asset not exists '{AsarFilePath}'", webAppAsarFilePath);
            return;
        }

        // Extraction reads a GUID-named copy, leaving the original asar untouched; the finally
        // block deletes the copy whether extraction succeeds or fails.
        var webAppTempAsarFilePath = Path.Combine(webRootPath,
            $"web-app-temp-{Guid.NewGuid()}.asar");
        File.Copy(webAppAsarFilePath, webAppTempAsarFilePath);
        var webAppTempDir = Path.Combine(webRootPath, "web-app-temp");
        try
        {
            using var asarFiles = new AsarExtractor(webAppTempAsarFilePath, webAppTempDir);
            asarFiles.Extract();
        }
        catch (Exception e)
        {
            logger.LogWarning(e, "[WebAppManager] Fail to extract WebApp asset from '{AsarFilePath}' to '{WebAppDir}', {Msg}",
                webAppAsarFilePath, webAppTempDir, e.Message);
            return;
        }
        finally
        {
            File.Delete(webAppTempAsarFilePath);
        }

        var tempFrontendDir = Path.Combine(webAppTempDir, "frontend");
        var tempIndexPath = Path.Combine(tempFrontendDir, WebAppConstants.IndexFileName);
        // Patching runs before the move, with source and target the same file, so the installed
        // page already carries the script.
        if (File.Exists(tempIndexPath))
        {
            await TryPatchAsync(tempIndexPath, tempIndexPath);
        }

        if (!Directory.Exists(tempFrontendDir))
        {
            logger.LogWarning("[WebAppManager] frontend not found in asar");
            return;
        }

        // The folder was absent at the earlier check; this removes one created in the meantime so
        // the move has a free target.
        if (Directory.Exists(webAppDir))
        {
            Directory.Delete(webAppDir, true);
        }

        try
        {
            // Directory.Move throws when the target exists or the path crosses volumes; the copy
            // fallback leaves the temp frontend where it is.
            Directory.Move(tempFrontendDir, webAppDir);
        }
        catch (Exception moveError)
        {
            logger.LogWarning(moveError, "[WebAppManager] failed move '{TempFrontendDir}' to {WebAppDir}, fallback to copy",
                tempFrontendDir, webAppDir);
            DirectoryPathHelper.CopyDirectory(tempFrontendDir, webAppDir);
        }

        logger.LogInformation("[WebAppManager] successfully init web-app form asar");
    }

    public async Task<bool> TryPatchAsync(string sourceIndexPath, string targetIndexPath)
    {
        var content = await File.ReadAllTextAsync(sourceIndexPath);
        // A page already holding the assignment counts as patched, so repeated calls never add a
        // second script tag.
        if (content.Contains("global.productDef.backendApp"))
        {
            return true;
        }

        // Port, URLs and runtime environment info are serialized by Newtonsoft into a JSON object
        // literal inside the script.
        var webApp = new WebAppBackendInfo<int, string[], VeltaZa.WebApp.RuntimeEnvironmentInfo>(
            startupConfiguration.Value.Backend.Port, startupConfiguration.Value.Backend.Urls,
            VeltaZa.WebApp.RuntimeEnvironmentInfo.Instance);

        // Ordinal search finds the first </head>; the script goes just before it with CRLF breaks,
        // so "<title>x</title></head>" becomes
        // "<title>x</title>\r\n<script>…</script>\r\n</head>".
        var index = content.IndexOf("</head>", StringComparison.Ordinal);
        if (index == -1)
        {
            logger.LogWarning("[WebAppManager] web-app could not find </head>: {IndexPath}", targetIndexPath);
            // Without </head> nothing is written and false is returned.
            return false;
        }

        var newContent = content.Substring(0, index) + "\r\n" +
                         $"<script>global.productDef.backendApp = {JsonConvert.SerializeObject(webApp)};</script>\r\n" +
                         content.Substring(index);
        if (File.Exists(targetIndexPath))
        {
            File.Delete(targetIndexPath);
        }

        await File.WriteAllTextAsync(targetIndexPath, newContent);
        logger.LogDebug("[WebAppManager] web-app updated: {IndexPath}", targetIndexPath);
        return true;
    }
}

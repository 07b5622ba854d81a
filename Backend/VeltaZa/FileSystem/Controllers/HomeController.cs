/*
 * Serves the root route by redirecting the browser into the bundled web app under wwwroot/web-app.
 * Before redirecting, GetIndexName asks the web-app manager to patch index.html and falls back to
 * index2.html if that first attempt throws. Index then uses the returned pair. On success it
 * redirects to the chosen page as is. Otherwise it appends runtime details (architecture,
 * platform, runtime id, container flag and versions) as query parameters.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Priravio.Modularity;
using VeltaZa.WebApp;

namespace VeltaZa.FileSystem.Controllers;

[Route("", Name = "default")]
[Route("[controller]/[action]")]
class HomeController : Controller
{
	private AutoRegisterInjection L;
	private IWebHostEnvironment _hostEnvironment;
	private ILogger<HomeController> _logger;
	private IWebAppManager _webAppManager;

	public HomeController(IWebHostEnvironment hostEnvironment, AutoRegisterInjection<HomeController> l,
	                      ILogger<HomeController> logger, IWebAppManager webAppManager)
	{
		_hostEnvironment = hostEnvironment;
		L                = l;
		_logger          = logger;
		_webAppManager   = webAppManager;
	}

	public async Task<IActionResult> Index()
	{
		// The fallback covers a null WebRootPath by building the path from the content root; for
		// example, content root /app gives /app/wwwroot/web-app.
		var webAppDir = Path.Combine(_hostEnvironment.WebRootPath ?? Path.Combine(_hostEnvironment.ContentRootPath, "wwwroot"), "web-app");
		_logger.LogInformation("[WebAppManager] {WebAppDir}", webAppDir);


		var (updateSuccess, indexName) = await GetIndexName(webAppDir);

		// This is a relative URL. indexName stays index.html unless the alternate patch attempt
		// returned true.
		var redirectUrl = "web-app/" + indexName;

		// The runtime query suffix is added only when patching did not report success. That
		// includes a missing index.html, a false return from TryPatchAsync, and both attempts
		// throwing.
		if(updateSuccess)
			return Redirect(redirectUrl);

		var instance = RuntimeEnvironmentInfo.Instance;
		var querySuffix = $"?osArchitecture={instance.OSArchitecture}" +
		                  $"&platform={instance.PlatformName}" +
		                  $"&runtimeIdentifier={instance.RuntimeIdentifier}" +
		                  $"&isInContainer={instance.IsInContainer}"           +
		                  $"&backendVersion={instance.Version}" +
		                  $"&systemVersion={instance.SystemVersion}";

		redirectUrl += querySuffix;

		return Redirect(redirectUrl);
	}

	/// <summary>
	/// Returns the pair (success, page name). Success is false when index.html is absent, when
	/// TryPatchAsync returns false, or when both attempts throw. The name becomes index2.html only
	/// if the second attempt returns true.
	/// </summary>
	private async Task<(bool, string)> GetIndexName(string webAppDir)
	{
		bool   updateSuccess = false;
		string indexPath = Path.Combine(webAppDir, "index.html");
		string indexName = "index.html";

		if(System.IO.File.Exists(indexPath))
		{
			// 检查包是否有更新操作
			_logger.LogInformation("[WebAppManager] web-app updating....: {IndexPath}", indexPath);
			try
			{
				// The first attempt passes index.html as both arguments. A false result without an
				// exception skips the alternate attempt entirely.
				updateSuccess = await _webAppManager.TryPatchAsync(indexPath, indexPath);
				_logger.LogInformation("[WebAppManager] web-app updated: {IndexPath}", indexPath);
			}
			catch(System.Exception ex)
			{
				updateSuccess = false;
				_logger.LogError(ex, "[WebAppManager] web-app updated error");

				string altIndexPath = Path.Combine(webAppDir, "index2.html");
				// 使用失败版本，补丁到一个特定文件
				try
				{
					// This runs only after the first attempt threw. It keeps index.html as the
					// first argument but passes index2.html as the second.
					updateSuccess = await _webAppManager.TryPatchAsync(indexPath, altIndexPath);
					if(updateSuccess)
					{
						indexName = "index2.html";
					}
					_logger.LogInformation("[WebAppManager] web-app updated(By Alt): {IndexPath}", indexPath);
				}
				catch(System.Exception ex1)
				{
					_logger.LogError(ex1, "[WebAppManager] web-app updated error (alt)");
					updateSuccess = false;
				}
			}
		}
		else
		{
			_logger.LogInformation("[WebAppManager] web-app not exists: {IndexPath}", indexPath);
		}

		return (updateSuccess, indexName);
	}
}

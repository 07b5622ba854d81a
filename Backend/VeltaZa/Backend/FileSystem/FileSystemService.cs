using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Text;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.Models;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 文件系统服务实现
/// </summary>
internal partial class FileSystemService : gh_eval_av5, gh_eval_bgr
{
    static FileSystemService()
    {
        alk = ".wpt,.dot,.xps,.epub,.pcl,.ofd,.odt,.ott,.one,.caj,.pdf,.wps,.doc,.xls,.docx,.xlsx,.pptx,.rtf,.txt,.rb,.py,.html,.htm,.js,.jsx,.tsx,.vue,.php,.cs,.ts,.sql,.xml,.md,.bat,.cmd,.config,.ini,.sln,.csproj,.json,.cpp,.c,.h,.m,.yaml,.java,.kt,.ps1,.zip,.rar,.tar,.tar,.bz2,.7z,.chm,.swf,.xmind".Split(',', StringSplitOptions.RemoveEmptyEntries);
        all = new HashSet<string>(alk, StringComparer.OrdinalIgnoreCase);
        alp = gh_eval_am6.eval_b(10d);
        alr = gh_eval_am6.eval_b(3d);
        alw = false;
        aly = !gh_eval_v2.eval_b();
        amc = null;
        ame = TimeSpan.FromSeconds(60L);
    }

    /// <summary>
    /// Parameterized constructor of the FileSystemService class.
    /// </summary>
    /// <param name="logger">Implementation of ILogger interface provided.</param>
    /// <param name="hostEnvironment">Host environment from Microsoft DI extension.</param>
    public FileSystemService(ILogger<FileSystemService> logger, IHostEnvironment hostEnvironment, gh_eval_am3 userProfileDomainService, gh_eval_gi indexService, gh_eval_amz uploadProvider, HumanReadableTextResolver textResolver)
    {
        alm = logger;
        aln = hostEnvironment;
        alo = userProfileDomainService;
        alq = indexService;
        alv = uploadProvider;
        alx = textResolver;

        alt = Path.Combine(hostEnvironment.ContentRootPath, @"App_Data/Resource/xpdf");

        als = Path.Combine(alt, gh_eval_v2.eval_a("pdftotext"));

        alu = File.Exists(als);
    }

    /// <summary>
    /// Static create method of FileSystemService class.
    /// </summary>
    /// <param name="hostEnvironment">The host environment configured by Microsoft DI extension.</param>
    /// <returns>New instance of FileSystemService .NET CLR object.</returns>
    public static FileSystemService Create(Microsoft.Extensions.Hosting.Internal.HostingEnvironment hostEnvironment)
    {
        return new FileSystemService(NullLogger<FileSystemService>.Instance, hostEnvironment, null, null,
            new gh_eval_amz(NullLogger<gh_eval_amz>.Instance), null);
    }

    /// <summary>
    /// Lists the names of all entries in a ZIP archive, one per line.
    /// </summary>
    private static string eval_g(gh_eval_axi file)
    {
        var builder = new StringBuilder();
        using (var zipStream = new ZipInputStream(File.OpenRead(file.eval_c())))
        {
            ZipEntry entry = zipStream.GetNextEntry();
            while (entry != null)
            {
                builder.AppendLine(entry.Name);
                entry = zipStream.GetNextEntry();
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Gets the set of all supported extensions by the current service.
    /// </summary>
    /// <returns>The set of all supported extensions by the current service.</returns>
    public HashSet<string> eval_m5() => all;

    /// <summary>
    /// Verifies an extension for compatibility.
    /// </summary>
    /// <param name="extension">The extension.</param>
    /// <returns>True if the extension is compatible with current implementation; otherwise, false.</returns>
    public bool eval_m6(string extension) => !string.IsNullOrEmpty(extension) && eval_m5().Contains(extension);

    /// <summary>
    /// Verifies a file.
    /// </summary>
    /// <param name="fileInfo">The file information.</param>
    /// <returns>True if the extension is supported; otherwise, the result of the further file check.</returns>
    public bool eval_m7(FileInfo fileInfo)
    {
        var ext = fileInfo.Extension;
        if (ext != null && eval_m6(ext))
            return true;
        return eval_na(fileInfo);
    }

    public Task<string> eval_i(string filePath) => eval_b(filePath, gh_eval_hm.eval_m, gh_eval_jb.eval_e);

    public Task<string> eval_b(string filePath, gh_eval_hm splitPagesMode) => eval_b(filePath, splitPagesMode, gh_eval_jb.eval_e);

    public Task<string> eval_b(string filePath, gh_eval_jb postProcessingMode) => eval_b(filePath, gh_eval_hm.eval_m, postProcessingMode);

    private static bool eval_n(gh_eval_av9 request) => eval_f(request.eval_d);

    private static bool eval_f(gh_eval_axi file) => eval_b((FileSystemInfo)eval_e(file));

    /// <summary>
    /// Checks whether a file should be skipped: resource-fork files ("._"), Office lock files ("~$") and files that no longer exist.
    /// </summary>
    private static bool eval_b(FileSystemInfo info)
    {
        var name = info.Name;
        if (name[0] == '.' && name[1] == '_')
            return true;
        if (name[0] == '~' && name[1] == '$')
            return true;
        if (info.Exists)
            return false;
        return true;
    }
}

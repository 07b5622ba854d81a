/*
 * Checks a directory path before it is used as a watch source. If the source is flagged as a
 * network drive, or the drive found for the path is a network drive, and the directory does not
 * exist, a service-mode notice is sent, but validation goes on. The path is then matched against
 * the exclude rules as a directory entry, and a business exception is thrown only when it is
 * excluded by one of six named rule types.
 */
using System;
using System.IO;

using Microsoft.Extensions.Options;

using Priravio.ErrorHandling;

namespace VeltaZa.Backend.FileSystem;

internal class DirectoryExcludeValidator
{
   #region 字段(4 个)

   private readonly IDriveInfoProvider _driveInfoProvider;
   private readonly IAppLogger _logger;
   private IExcludeRuleService _excludeRuleService;
   private readonly FileSystemOptions _options;

   #endregion

   #region 构造函数(1 个)

   public DirectoryExcludeValidator(IDriveInfoProvider driveInfoProvider, IAppLogger<DirectoryExcludeValidator> logger, IExcludeRuleService excludeRuleService, IOptions<FileSystemOptions> options)
   {
      _driveInfoProvider = driveInfoProvider;
      _logger = logger;
      _excludeRuleService = excludeRuleService;
      _options = options.Value;
   }

   #endregion

   #region 方法(1 个)

   public void Validate(WatchSource source, String path)
   {
      var directory = new DirectoryInfo(path);
      var drive = _driveInfoProvider.GetDrive(directory);

      // The source flag alone is enough; when the drive lookup returns null, only that flag can
      // make the path count as network.
      var isNetwork = source.IsNetworkDrive || (drive != null && drive.DriveType == DriveType.Network);
      if (isNetwork && !directory.Exists)
      {
         // This only notifies and does not throw, so the exclude check below still runs.
         ServiceModeNotifier.Notify(path, _options, VeltaZa.Properties.Resources.Network_mapping_disk_on_system_service_mode_cannot_use + ", " + VeltaZa.Properties.Resources.Network_mapping_disk_on_system_service_mode_delete_and_recreate);
      }

      var result = _excludeRuleService.Match(new ExcludeRuleQuery(FileSystemEntryType.Directory, path));
      // Any status other than Excluded returns without error.
      if (result.Status != MatchStatus.Excluded) return;

      // An excluded match whose rule is null or has a type outside this list returns silently
      // instead of throwing.
      if (result.Rule?.Type is "AbsolutePath" or "Name" or "Regex" or "RegexName" or "RegexPath" or "RegexDirectory")
      {
         // The message names the path and the matching rule pattern and asks the user to remove it
         // from the exclude list.
         throw ExceptionHelper.Prepare(new BusinessException($"文件夹 {path} 在排除列表中，排除规则 '{result.Rule.Pattern}'，请从排除列表移走后再操作！"));
      }
   }

   #endregion
}

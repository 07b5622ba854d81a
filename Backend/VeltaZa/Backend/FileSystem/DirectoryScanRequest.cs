/*
 * Two data holders describe a directory scan: a request with the source id, the watch source and
 * the directory, and a task that adds scan options. All properties stay settable after
 * construction.
 */
using System;

namespace VeltaZa.Backend.FileSystem;

internal class DirectoryScanRequest
{
   #region 构造函数(1 个)

   public DirectoryScanRequest(String sourceId, WatchSource source, String directory)
   {
      this.SourceId = sourceId;
      this.Source = source;
      this.Directory = directory;
   }

   #endregion

   #region 属性(3 个)

   public String SourceId { get; set; }

   public WatchSource Source { get; set; }

   public String Directory { get; set; }

   #endregion
}

/// <summary>
/// Can stand wherever a plain request is expected and also carries the options for the scan.
/// </summary>
internal class DirectoryScanTask : DirectoryScanRequest
{
   #region 构造函数(1 个)

   public DirectoryScanTask(String sourceId, WatchSource source, String directory, DirectoryScanOptions options) : base(sourceId, source, directory)
   {
      this.SourceId = sourceId;
      this.Source = source;
      this.Directory = directory;
      // Options is the only value the base constructor does not already set.
      this.Options = options;
   }

   #endregion

   #region 属性(1 个)

   public DirectoryScanOptions Options { get; set; }

   #endregion
}

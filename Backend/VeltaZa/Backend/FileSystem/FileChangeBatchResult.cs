/*
 * Adds the processing context to a batch result of file change records so a consumer can relate a
 * batch, its message and any exception back to the owner and path that produced it.
 */
using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

internal class FileChangeBatchResult : BatchResult<FileChangeRecord>
{
   #region 构造函数(2 个)

   /// <summary>
   /// Context stays null when this constructor is used.
   /// </summary>
   public FileChangeBatchResult(List<FileChangeRecord> items, String message) : base(items, message)
   {
   }

   public FileChangeBatchResult(FileChangeProcessContext context, IList<FileChangeRecord> items, String message, Exception exception) : base(items, message, exception)
   {
      this.Context = context;
   }

   #endregion

   #region 属性(1 个)

   public FileChangeProcessContext Context { get; }

   #endregion
}

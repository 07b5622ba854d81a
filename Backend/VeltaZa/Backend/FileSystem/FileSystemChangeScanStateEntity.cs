/*
 * Persistent form of a change-scan state. The parameterless constructor leaves every property
 * unset. The other constructors copy the id, source id, directory, status and both timestamps from
 * a FileSystemChangeScanState, and wrap the directory process state in a new
 * DirectoryProcessStateEntity.
 */
using System;
using System.Diagnostics;

using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("Directory = {Directory}")]
internal class FileSystemChangeScanStateEntity : PersistentEntity
{
   #region 构造函数(3 个)

   public FileSystemChangeScanStateEntity()
   {
   }

   /// <summary>
   /// Casts the state's DirectoryProcessState, so a value that cannot be converted to
   /// DirectoryProcessState fails at run time.
   /// </summary>
   public FileSystemChangeScanStateEntity(FileSystemChangeScanState state) : this(state, (DirectoryProcessState)state.DirectoryProcessState)
   {
   }

   public FileSystemChangeScanStateEntity(FileSystemChangeScanState state, DirectoryProcessState directoryProcessState)
   {
      this.Id = state.Id;
      this.SourceId = state.SourceId;
      this.Directory = state.Directory;
      this.Status = state.Status;
      this.BeginDate = state.BeginDate;
      this.LastDetectTime = state.LastDetectTime;
      // A new wrapper entity is built on every conversion; no existing entity instance is reused.
      this.DirectoryProcessState = new DirectoryProcessStateEntity(directoryProcessState);
   }

   #endregion

   #region 属性(7 个)

   public String Id { get; set; }

   public String SourceId { get; set; }

   public String Directory { get; set; }

   public FileSystemChangeDetectStatus Status { get; set; }

   public DateTime BeginDate { get; set; }

   public DateTime? LastDetectTime { get; set; }

   public DirectoryProcessStateEntity DirectoryProcessState { get; set; }

   #endregion
}

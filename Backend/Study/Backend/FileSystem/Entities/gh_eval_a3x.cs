/*
 * Builds and updates the record of one detected file-system change. The static BuildChange reads
 * the change type of an IFileSystemChangeLast and routes to one of four typed factory overloads,
 * and each of those calls a matching constructor. Each constructor asserts its change type, copies
 * the detection time, source and change time, and computes FileVersion. It takes the value from
 * FileSystemChangeVersion.GetVersionMax when that returns one, and otherwise uses a per-type
 * fallback. After construction, MarkDone or MarkCancelled records the outcome. SetEffectCount
 * followed by repeated EffectProcessed calls tracks how far the change's effects have progressed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Priravio.Diagnostics;
using Priravio.Serialization;
using ServiceData.Com.FileSystem.FileChange;
using Study.Backend.FileSystem.Models.Models;
using QCommon.Lyra.FileSystem;
using QCommon.Lyra.FileSystem.Changed;

namespace Study.Backend.FileSystem.Entities
{
    [DebuggerDisplay("ChangeType={ChangeType}, Path={Path}, NewPath={NewPath}, FileId={FileId}, FileVersion={FileVersion}, EffectCount = {EffectCount}")]
    [Entity]
    internal class FileSystemChangeEntity : IFileSystemChangeEvent
    {
        /// <summary>
        /// Leaves every property at its default, so Status, EffectStatus and counters start at zero
        /// values.
        /// </summary>
        public FileSystemChangeEntity()
        {
        }

        /// <summary>
        ///     按变更类型生成
        /// </summary>
        /// <param name="changeLast"></param>
        /// <returns></returns>
        public static FileSystemChangeEntity BuildChange(IFileSystemChangeLast changeLast)
        {
            // Only the four listed types are accepted, and any other value throws
            // ArgumentOutOfRangeException. Each type reads different members of changeLast; for
            // example, Deleted reads Path and File but not FileSystemInfo.
            switch (changeLast.ChangeType)
            {
                case FileSystemChangeType.Created:
                    return BuildChange(changeLast, changeLast.Id, changeLast.FileSystemInfo);
                case FileSystemChangeType.Deleted:
                    // changeLast.File may be null here, and the delete constructor handles that
                    // case.
                    return BuildChange(changeLast, changeLast.Id, changeLast.Path, changeLast.File);
                case FileSystemChangeType.Modified:
                    return BuildChange(changeLast, changeLast.Id, changeLast.File, changeLast.FileSystemInfo);
                case FileSystemChangeType.Renamed:
                    // Renames pass NewFileSystemInfo, the info for the destination, not
                    // FileSystemInfo.
                    return BuildChange(changeLast, changeLast.Id, changeLast.Path, changeLast.File,
                        changeLast.NewPath, changeLast.NewFileSystemInfo);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region 增,不会因扫描周期而重复

        /// <summary>
        ///     增
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="fileSystemInfo"></param>
        /// <returns></returns>
        public static FileSystemChangeEntity BuildChange(IFileSystemChangeLast changeLast, long id,
            FileSystemInfo fileSystemInfo)
        {
            return new FileSystemChangeEntity(changeLast, id, fileSystemInfo, FileSystemChangeType.Created);
        }

        /// <summary>
        ///     改
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="file"></param>
        /// <param name="fileSystemInfo"></param>
        /// <returns></returns>
        public static FileSystemChangeEntity BuildChange(IFileSystemChangeLast changeLast, long id,
            FileEntity file, FileSystemInfo fileSystemInfo)
        {
            return new FileSystemChangeEntity(changeLast, id, file, fileSystemInfo, FileSystemChangeType.Modified);
        }

        /// <summary>
        ///     改名或移动
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="oldPath"></param>
        /// <param name="file"></param>
        /// <param name="newPath"></param>
        /// <param name="fileSystemInfo"></param>
        /// <returns></returns>
        public static FileSystemChangeEntity BuildChange(IFileSystemChangeLast changeLast, long id, string oldPath,
            FileEntity file, string newPath, FileSystemInfo fileSystemInfo)
        {
            return new FileSystemChangeEntity(changeLast, id, oldPath, file, newPath, fileSystemInfo,
                FileSystemChangeType.Renamed);
        }

        /// <summary>
        ///     删
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="oldPath"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public static FileSystemChangeEntity BuildChange(IFileSystemChangeLast changeLast, long id, string oldPath,
            FileEntity file = null)
        {
            return new FileSystemChangeEntity(changeLast, id, oldPath, file, FileSystemChangeType.Deleted);
        }

        /// <summary>
        ///     增
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="fileSystemInfo"></param>
        /// <param name="changeType"></param>
        public FileSystemChangeEntity(IFileSystemChangeEvent changeLast, long id, FileSystemInfo fileSystemInfo,
            FileSystemChangeType changeType = FileSystemChangeType.Created)
        {
            // Only Created passes this assertion, even though changeType is a parameter.
            Assertion.Assert(changeType == FileSystemChangeType.Created);
            Id = id;
            ChangeType = changeType;
            Path = fileSystemInfo.FullName;
            // There is no FileEntity yet, so the file type is derived from the file-system info
            // through FileHelper.
            FileType = FileHelper.GetFileSystemType(fileSystemInfo);
            // If GetVersionMax yields nothing, a new file starts at version 1.
            FileVersion = GetVersionMaxThenDefault(changeLast) ?? 1;

            DetectAtUtc = changeLast.DetectAtUtc;
            DetectBy = changeLast.DetectBy;
            ChangeAtUtc = changeLast.ChangeAtUtc;
        }

        #endregion

        #region 修改,可因扫描周期重复

        /// <summary>
        ///     改
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="file"></param>
        /// <param name="fileSystemInfo"></param>
        /// <param name="changeType"></param>
        public FileSystemChangeEntity(IFileSystemChangeEvent changeLast, long id, FileEntity file,
            FileSystemInfo fileSystemInfo, FileSystemChangeType changeType = FileSystemChangeType.Modified)
        {
            // Modified requires the stored file path to equal fileSystemInfo.FullName, so a file
            // whose path changed must be reported as Renamed instead.
            string path = file.Path;
            Assertion.Assert(changeType == FileSystemChangeType.Modified);
            Assertion.Assert(path == fileSystemInfo.FullName);
            Id = id;
            ChangeType = changeType;
            FileId = file.Id;
            FileType = file.FileType;
            Path = path;
            // Example: if GetVersionMax returns null and LatestVersion is 3, FileVersion becomes
            // 4; if it returns 7, FileVersion becomes 7.
            FileVersion = GetVersionMaxThenDefault(changeLast) ?? file.LatestVersion + 1;

            DetectAtUtc = changeLast.DetectAtUtc;
            DetectBy = changeLast.DetectBy;
            ChangeAtUtc = changeLast.ChangeAtUtc;
        }

        #endregion

        #region 重命名和移动,可因扫描周期重复

        /// <summary>
        ///     改名或移动
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="oldPath"></param>
        /// <param name="file"></param>
        /// <param name="newPath"></param>
        /// <param name="fileSystemInfo"></param>
        /// <param name="changeType"></param>
        public FileSystemChangeEntity(IFileSystemChangeEvent changeLast, long id, string oldPath, FileEntity file,
            string newPath, FileSystemInfo fileSystemInfo, FileSystemChangeType changeType = FileSystemChangeType.Renamed)
        {
            Assertion.Assert(changeType == FileSystemChangeType.Renamed);
            Id = id;
            ChangeType = changeType;
            // Path keeps the old location and NewPath the destination, which the effect map stores
            // as OldPath and NewPath.
            Path = oldPath;
            NewPath = newPath;
            FileId = file.Id;
            FileType = file.FileType;
            // The fallback is the same as for Modified, one past the file's latest version.
            FileVersion = GetVersionMaxThenDefault(changeLast) ?? file.LatestVersion + 1;

            DetectAtUtc = changeLast.DetectAtUtc;
            DetectBy = changeLast.DetectBy;
            ChangeAtUtc = changeLast.ChangeAtUtc;
        }

        #endregion

        #region 删,可因扫描周期重复

        /// <summary>
        ///     删
        /// </summary>
        /// <param name="changeLast"></param>
        /// <param name="id"></param>
        /// <param name="oldPath"></param>
        /// <param name="file"></param>
        /// <param name="changeType"></param>
        public FileSystemChangeEntity(IFileSystemChangeEvent changeLast, long id, string oldPath, FileEntity file,
            FileSystemChangeType changeType = FileSystemChangeType.Deleted)
        {
            Assertion.Assert(changeType == FileSystemChangeType.Deleted);
            Id = id;
            ChangeType = changeType;
            // When the deleted item has no known file, FileId stays null and FileType takes the
            // default enum value.
            FileId = file?.Id;
            FileType = file?.FileType ?? default(FileSystemType);
            Path = oldPath;
            // Example: with no version from GetVersionMax, a known file at LatestVersion 5 gets 6,
            // and an unknown file gets -1.
            FileVersion = GetVersionMaxThenDefault(changeLast) ?? (file != null ? file.LatestVersion + 1 : -1);

            DetectAtUtc = changeLast.DetectAtUtc;
            DetectBy = changeLast.DetectBy;
            ChangeAtUtc = changeLast.ChangeAtUtc;
        }

        #endregion

        /// <summary>
        /// Returns the maximum version that FileSystemChangeVersion reports for the event, or null.
        /// Each constructor supplies its own fallback with the ?? operator.
        /// </summary>
        private int? GetVersionMaxThenDefault(IFileSystemChangeEvent changeLast)
        {
            return FileSystemChangeVersion.GetVersionMax(changeLast);
        }

        public long Id { get; set; }

        public FileSystemChangeType ChangeType { get; set; }

        public FileSystemType FileType { get; set; }

        public DateTime ChangeAtUtc { get; set; }

        public FileSystemChangeStatus Status { get; set; }

        public int RetryCount { get; set; }

        public string StatusText { get; set; }

        public string FileId { get; set; }

        public int FileVersion { get; set; }

        public string Path { get; set; }

        public string NewPath { get; set; }

        /// <summary>
        /// Stays null until SetEffectCount is called, and EffectProcessed compares against this
        /// value.
        /// </summary>
        public int? EffectCount { get; set; }

        public FileSystemChangeEffectStatus EffectStatus { get; set; }

        /// <summary>
        /// Holds the Id of the most recent effect passed to EffectProcessed.
        /// </summary>
        public long? EffectProcessedLastId { get; set; }

        public int EffectProcessedCount { get; set; }

        public string BatchId { get; set; }

        public DateTime DetectAtUtc { get; set; }

        public ChangeDetectSource DetectBy { get; set; }

        public override string ToString()
        {
            return $"{ChangeType}, Path={Path}, NewPath={NewPath}, FileId={FileId}, FileVersion={FileVersion}, EffectCount = {EffectCount}";
        }

        /// <summary>
        /// The reason is stored in StatusText and may be null.
        /// </summary>
        public void MarkCancelled(string reason = null)
        {
            Status = FileSystemChangeStatus.Cancelled;
            StatusText = reason;
        }

        /// <summary>
        /// Unlike the constructors' fallback, this sets FileVersion to LatestVersion itself, not
        /// LatestVersion + 1. For example, a file at version 4 yields 4.
        /// </summary>
        public void SetFile(FileEntity file)
        {
            FileId = file.Id;
            FileVersion = file.LatestVersion;
        }

        /// <summary>
        /// Clears StatusText, so any earlier cancellation reason is dropped.
        /// </summary>
        public void MarkDone()
        {
            Status = FileSystemChangeStatus.Done;
            StatusText = null;
        }

        /// <summary>
        /// Counts one processed effect and sets Done only when the count equals EffectCount.
        /// Example: with EffectCount 3, the first two calls leave Processing and the third sets
        /// Done. If EffectCount is null the equality is false, so the status stays Processing.
        /// </summary>
        public void EffectProcessed(FileSystemChangeEffectEntity effect)
        {
            EffectProcessedLastId = effect.Id;
            EffectProcessedCount++;
            if (EffectProcessedCount == EffectCount)
            {
                EffectStatus = FileSystemChangeEffectStatus.Done;
                return;
            }

            EffectStatus = FileSystemChangeEffectStatus.Processing;
        }

        /// <summary>
        /// Sets Processing for any count, including zero. EffectProcessedCount is not reset, so
        /// counting continues from its current value.
        /// </summary>
        public void SetEffectCount(int effectCount)
        {
            EffectCount = effectCount;
            EffectStatus = FileSystemChangeEffectStatus.Processing;
        }
    }
}

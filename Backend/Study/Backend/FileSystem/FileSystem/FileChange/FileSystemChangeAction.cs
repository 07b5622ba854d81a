/*
 * Represents one detected file-system change (created, modified, renamed or deleted), holding the
 * folder, the file entity, the paths and the file version it concerns. Each static factory calls
 * the constructor whose parameter list matches its change kind. Each constructor asserts that kind
 * and copies the detection method and both timestamps from the supplied change component. Each
 * constructor then derives the file version by taking the component's version when it has one and
 * otherwise using a fallback specific to that kind.
 */
using System.Diagnostics;
using Priravio.Diagnostics;
using Study.Backend.Core.FileSystem;

namespace Study.Backend.FileSystem.FileSystem.FileChange;

/// <summary>
/// The doubled braces in the interpolated string produce literal braces, so the debugger evaluates
/// ChangeType, Path, NewPath and FileVersion by name.
/// </summary>
[DebuggerDisplay($"ChangeType={{{nameof(ChangeType)}}}, Path={{{nameof(Path)}}}, NewPath={{{nameof(NewPath)}}}, FileVersion={{{nameof(FileVersion)}}}")]
internal class FileSystemChangeAction : FileSystemChangeComponent
{
    private long id;
    private readonly FolderEntity? folder;
    private readonly FileSideLineEntity? fileSideLine;
    private FileSystemChangeType changeType;
    private DateTime changeAtUtc;
    private int fileVersion;
    /// <summary>
    /// For renames this holds the old path, and newPath holds the destination.
    /// </summary>
    private string? path;
    private FileEntity? fileEntity;
    /// <summary>
    /// Only the Created and Modified constructors set this, and it is exposed through the
    /// FileSystemInfo property.
    /// </summary>
    private readonly FileSystemInfo? oldFileSystemInfo;
    private string? newPath;
    /// <summary>
    /// Only the Renamed constructor sets this, so it stays null for the other change kinds.
    /// </summary>
    private readonly FileSystemInfo? newFileSystemInfo;
    private DateTime detectAtUtc;
    private FileDetectMethod detectBy;

    /// <summary>
    /// 文件被创建
    /// </summary>
    /// <param name="id">发生变化的 ID</param>
    /// <param name="folder">关联实体</param>
    /// <param name="fileSystemInfo">文件系统信息</param>
    /// <param name="fileVersion">文件版本</param>
    /// <param name="changeComponent">更改的组件信息</param>
    public static FileSystemChangeAction ForCreated(long id, FolderEntity? folder, FileSystemInfo? fileSystemInfo, FileVersion fileVersion, FileSystemChangeComponent changeComponent)
    {
        Assertion.Assert(fileSystemInfo != null);
        // The factory builds a fresh entity, and the next assertion requires it to start with
        // Version and LatestVersion both at 0.
        var fileEntity = FileEntityFactory.Create(fileSystemInfo, fileVersion, folder?.Id);
        Assertion.Assert(fileEntity is { Version: 0, LatestVersion: 0 });

        return new FileSystemChangeAction(id, folder, fileSystemInfo, fileEntity, changeComponent, changeType: FileSystemChangeType.Created);
    }

    /// <summary>
    /// 文件被创建
    /// </summary>
    /// <param name="id">发生变化的 ID</param>
    /// <param name="folder">关联实体</param>
    /// <param name="fileSystemInfo">文件系统信息</param>
    /// <param name="fileEntity">文件实体</param>
    /// <param name="changeComponent">更改的组件信息</param>
    public static FileSystemChangeAction ForCreated(long id, FolderEntity? folder, FileSystemInfo? fileSystemInfo, FileEntity? fileEntity, FileSystemChangeComponent changeComponent)
    {
        // Unlike the other Created overload, this one takes an existing entity, which may be null,
        // and places no version rule on it.
        Assertion.Assert(fileSystemInfo != null);

        return new FileSystemChangeAction(id, folder, fileSystemInfo, fileEntity, changeComponent, changeType: FileSystemChangeType.Created);
    }

    public static FileSystemChangeAction ForModified(long id, FolderEntity? folder, FileEntity fileEntity, FileSystemInfo fileSystemInfo, FileSystemChangeComponent changeComponent)
    {
        // The argument order of the entity before the info selects the Modified constructor rather
        // than the Created one.
        return new FileSystemChangeAction(id, folder, fileEntity, fileSystemInfo, changeComponent, changeType: FileSystemChangeType.Modified);
    }

    public static FileSystemChangeAction ForRenamed(long id, FolderEntity? folder, FileSideLineEntity? fileSideLine, string oldPath, FileEntity fileEntity, string newPath, FileSystemInfo newFileSystemInfo, FileSystemChangeComponent changeComponent)
    {
        return new FileSystemChangeAction(id, folder, fileSideLine, oldPath, fileEntity, newPath, newFileSystemInfo, changeComponent, changeType: FileSystemChangeType.Renamed);
    }

    public static FileSystemChangeAction ForDeleted(long id, FolderEntity? folder, string path, FileSystemChangeComponent changeComponent, FileEntity? fileEntity = null)
    {
        return new FileSystemChangeAction(id, folder, path, fileEntity, changeComponent, changeType: FileSystemChangeType.Deleted);
    }

    /// <summary>
    /// Callers treat a null result as meaning the component carries no version and then apply their
    /// own fallback.
    /// </summary>
    private int? GetFileVersion(FileSystemChangeComponent changeComponent)
    {
        return FileSystemChangeComponentExtensions.GetFileVersion(changeComponent);
    }

    public FileSystemChangeAction(long id, FolderEntity? folder, FileSystemInfo fileSystemInfo, FileEntity? fileEntity, FileSystemChangeComponent changeComponent, FileSystemChangeType changeType = FileSystemChangeType.Created)
    {
        Assertion.Assert(changeType == FileSystemChangeType.Created);

        Id = id;
        this.folder = folder;

        DetectBy = changeComponent.DetectBy;
        this.ChangeType = changeType;
        this.path = fileSystemInfo.FullName;
        this.oldFileSystemInfo = fileSystemInfo;

        FileEntity = fileEntity;
        var version = GetFileVersion(changeComponent);
        // A new file with no version from the component is recorded as version 1.
        FileVersion = version.GetValueOrDefault(1);

        DetectAtUtc = changeComponent.DetectAtUtc;
        ChangeAtUtc = changeComponent.ChangeAtUtc;
    }

    public FileSystemChangeAction(long id, FolderEntity? folder, FileEntity fileEntity, FileSystemInfo fileSystemInfo, FileSystemChangeComponent changeComponent, FileSystemChangeType changeType = FileSystemChangeType.Modified)
    {
        var path = fileEntity.Path;

        Assertion.Assert(changeType == FileSystemChangeType.Modified);
        // The entity's stored path must equal the full name of the info that was passed in.
        Assertion.Assert(path == fileSystemInfo.FullName);

        Id = id;
        this.folder = folder;

        DetectBy = changeComponent.DetectBy;
        this.oldFileSystemInfo = fileSystemInfo;
        this.ChangeType = changeType;

        FileEntity = fileEntity;

        var version = GetFileVersion(changeComponent);
        // With no version from the component, the next version follows the entity's latest one;
        // for example, LatestVersion 3 gives FileVersion 4.
        FileVersion = version ?? (fileEntity.LatestVersion + 1);
        this.path = path;
        _ = Lock.Instance;

        DetectAtUtc = changeComponent.DetectAtUtc;
        ChangeAtUtc = changeComponent.ChangeAtUtc;
    }

    public FileSystemChangeAction(long id, FolderEntity? folder, FileSideLineEntity? fileSideLine, string oldPath, FileEntity fileEntity, string newPath, FileSystemInfo newFileSystemInfo, FileSystemChangeComponent changeComponent, FileSystemChangeType changeType = FileSystemChangeType.Renamed)
    {
        Assertion.Assert(changeType == FileSystemChangeType.Renamed);

        Id = id;
        this.folder = folder;
        this.fileSideLine = fileSideLine;

        DetectBy = changeComponent.DetectBy;
        this.ChangeType = changeType;
        // The old path goes into Path and oldFileSystemInfo stays null, so for renames the
        // FileSystemInfo property returns null and the info is in NewFileSystemInfo.
        this.path = oldPath;
        this.newPath = newPath;

        FileEntity = fileEntity;

        var version = GetFileVersion(changeComponent);
        FileVersion = version ?? (fileEntity.LatestVersion + 1);
        this.newFileSystemInfo = newFileSystemInfo;
        _ = Lock.Instance;

        DetectAtUtc = changeComponent.DetectAtUtc;
        ChangeAtUtc = changeComponent.ChangeAtUtc;
    }

    public FileSystemChangeAction(long id, FolderEntity? folder, string path, FileEntity? fileEntity, FileSystemChangeComponent changeComponent, FileSystemChangeType changeType = FileSystemChangeType.Deleted)
    {
        Assertion.Assert(changeType == FileSystemChangeType.Deleted);

        Id = id;
        this.folder = folder;

        DetectBy = changeComponent.DetectBy;
        ChangeType = changeType;

        FileEntity = fileEntity;

        var changeAction = GetFileVersion(changeComponent);

        // The component's version wins when present. Otherwise a known entity gives LatestVersion
        // + 1, so 5 gives 6. When the deleted file has no entity, the version is -1.
        var version = changeAction switch
        {
            { } it => it,
            _ when fileEntity is not null => fileEntity.LatestVersion + 1,
            _ => -1
        };

        FileVersion = version;

        this.path = path;
        _ = Lock.Instance;

        DetectAtUtc = changeComponent.DetectAtUtc;
        ChangeAtUtc = changeComponent.ChangeAtUtc;
    }

    /// <summary>
    /// Id, ChangeType, ChangeAtUtc, Path and NewPath have public setters, so they can change after
    /// construction; FileVersion and FileEntity change only through the constructors and
    /// AssociateFileEntity.
    /// </summary>
    public long Id
    {
        get => id;
        set => id = value;
    }

    public FileSystemChangeType ChangeType
    {
        get => changeType;
        set => changeType = value;
    }

    public DateTime ChangeAtUtc
    {
        get => changeAtUtc;
        set => changeAtUtc = value;
    }

    public int FileVersion
    {
        get => fileVersion;
        private set => fileVersion = value;
    }

    public string? Path
    {
        get => path;
        set => path = value;
    }

    public FileEntity? FileEntity
    {
        get => fileEntity;
        private set => fileEntity = value;
    }

    public FileSystemInfo? NewFileSystemInfo
    {
        get => newFileSystemInfo;
    }

    public string? NewPath
    {
        get => newPath;
        set => newPath = value;
    }

    public FileSystemInfo? FileSystemInfo
    {
        get => oldFileSystemInfo;
    }

    /// <summary>
    /// This copies LatestVersion as it is, without the +1 the constructors add. For example, an
    /// entity at LatestVersion 3 gives FileVersion 3.
    /// </summary>
    public void AssociateFileEntity(FileEntity entity)
    {
        FileVersion = entity.LatestVersion;
        FileEntity = entity;
    }

    /// <summary>
    /// 文件变化检测处理所在时间点
    /// </summary>
    public DateTime DetectAtUtc
    {
        get => detectAtUtc;
        set => detectAtUtc = value;
    }

    /// <summary>
    /// 捕获文件变化(底层系统)检测行为
    /// </summary>
    public FileDetectMethod DetectBy
    {
        get => detectBy;
        set => detectBy = value;
    }

    public override string ToString()
    {
        // This gives the same values as the debugger display but formats them as one readable line
        // for logs.
        return $"{ChangeType}, Path={Path}, NewPath={NewPath} FileVersion={FileVersion}";
    }

    public FolderEntity? Folder => folder;

    public FileSideLineEntity? FileSideLine => fileSideLine;

    /// <summary>
    /// A side line, when present, decides the folder. Only the Renamed constructor can set one, so
    /// other change kinds always return Folder.
    /// </summary>
    public FolderEntity? GetEffectiveFolder()
    {
        if (FileSideLine is { } sideLine)
        {
            return sideLine.Folder;
        }

        return Folder;
    }
}

using System.Diagnostics;
using System.Runtime.CompilerServices;
using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 文件系统变更扫描状态记录 - 用于记录文件系统变更扫描的状态信息
/// </summary>
/// <remarks>
/// 此类记录了文件系统变更扫描的状态信息，用于跟踪扫描进度。
/// 采用记录类型设计，可通过构造函数或 with 表达式创建新实例。
/// </remarks>
[DebuggerDisplay("Directory = {Directory}")]
internal record FileSystemChangeScanStateRecord : IFileSystemChangeScanStateRecord
{
    /// <summary>
    /// 获取或设置扫描状态记录的唯一标识符
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// 获取或设置扫描的源标识符
    /// </summary>
    public string SourceId { get; set; }
    
    /// <summary>
    /// 获取或设置扫描的目录路径
    /// </summary>
    public string Directory { get; set; }
    
    /// <summary>
    /// 获取或设置扫描的状态
    /// </summary>
    public FileSystemChangeDetectStatus Status { get; set; }

    /// <summary>
    /// 获取或设置扫描的开始时间
    /// </summary>
    public DateTime BeginDate { get; set; }
    
    /// <summary>
    /// 获取或设置最后检测的时间
    /// </summary>
    public DateTime? LastDetectTime { get; set; }
    
    /// <summary>
    /// 获取目录处理状态
    /// </summary>
    public DirectoryProcessState DirectoryProcessState { get; init; }
    
    /// <summary>
    /// 初始化 <see cref="FileSystemChangeScanStateRecord"/> 类的新实例
    /// </summary>
    /// <param name="Id">扫描状态记录的唯一标识符</param>
    /// <param name="SourceId">扫描的源标识符</param>
    /// <param name="Directory">扫描的目录路径</param>
    /// <param name="Status">扫描的状态</param>
    /// <param name="BeginDate">扫描的开始时间</param>
    /// <param name="DirectoryProcessState">目录处理状态</param>
    public FileSystemChangeScanStateRecord(
        string Id, 
        string SourceId, 
        string Directory, 
        FileSystemChangeDetectStatus Status, 
        DateTime BeginDate, 
        IDirectoryProcessState DirectoryProcessState)
    {
        this.Id = Id;
        this.SourceId = SourceId;
        this.Directory = Directory;
        this.Status = Status;
        this.BeginDate = BeginDate;
        // The property type is the concrete DirectoryProcessState, so it is built from the
        // interface argument instead of storing that argument directly.
        this.DirectoryProcessState = new DirectoryProcessState(DirectoryProcessState);
    }

    /// <summary>
    /// 初始化 <see cref="FileSystemChangeScanStateRecord"/> 类的新实例
    /// </summary>
    /// <param name="record">要复制的记录</param>
    /// <param name="dirProcState">目录处理状态</param>
    public FileSystemChangeScanStateRecord(IFileSystemChangeScanStateRecord record, IDirectoryProcessState dirProcState)
    {
        Id = record.Id;
        SourceId = record.SourceId;
        Directory = record.Directory;
        Status = record.Status;
        BeginDate = record.BeginDate;
        // Unlike the other constructor, this one carries LastDetectTime over; there it always
        // starts as null.
        LastDetectTime = record.LastDetectTime;
        // The process state comes from dirProcState, never from the source record, so a caller can
        // reuse the record with a new state.
        DirectoryProcessState = new DirectoryProcessState(dirProcState);
    }

    /// <summary>
    /// 生成源 ID
    /// </summary>
    /// <param name="directory">目录路径</param>
    /// <param name="date">日期</param>
    /// <returns>生成的源 ID</returns>
    public static string GenSourceId(string directory, DateTime date)
    {
        // Takes the first 6 hex characters of a new GUID ("N" format has no hyphens), giving 16^6
        // ≈ 16.7 million values, so two calls can collide on the same directory and day.
        var code = Guid.NewGuid().ToString("N").AsSpan()[..6];
        // The result has the form "{directory}.yyyyMMdd_xxxxxx"; the time of day is dropped.
        return $"{directory}.{date:yyyyMMdd}_{code}";
    }
}

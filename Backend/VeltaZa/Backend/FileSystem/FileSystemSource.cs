using System.Collections.Immutable;


namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 表示操作源的抽象基类
/// </summary>
/// <seealso cref="IDirectorySource"/>
/// <seealso cref="IFileSource"/>
/// <seealso cref="IFileSystemSource"/>
/// <seealso cref="IRecordSource"/>
/// <seealso cref="IRepositorySource"/>
/// <seealso cref="ISystemSource"/>
/// <seealso cref="ITreeEntrySource"/>
/// <seealso cref="IEntrySource"/>
/// <seealso cref="IIndex"/>
/// <seealso cref="ISource"/>
/// <seealso cref="ISourceFactory"/>
/// <seealso cref="ISystemSourceFactory"/>
/// <seealso cref="ITreeEntrySource"/>
/// <seealso cref="SourceExtension"/>
public interface IIndex
{
    /// <summary>
    /// 所依据的索引对象
    /// </summary>
    ImmutableArray<long> Records { get; }
}

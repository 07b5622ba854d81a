using System.Collections.Immutable;

using VeltaZa.Backend.FileSystem.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Non-generic base, so a selector can be held without naming its concrete type. The generic form
/// hides Where with new, so calls made through this interface return this interface, not the
/// concrete selector.
/// </summary>
public interface IFileRecordSelector : IIndex
{
    /// <summary>
    /// 子集
    /// <para>针对当前记录集合选取子集</para>
    /// </summary>
    /// <param name="predicate"></param>
    /// <returns></returns>
    IFileRecordSelector Where(Func<IFileRecord, bool> predicate);

    /// <summary>
    /// 子集
    /// <para>针对当前记录集合选取子集</para>
    /// </summary>
    /// <param name="predicate"></param>
    /// <returns></returns>
    IFileRecordSelector Where(Func<IFileRecord, int, bool> predicate);
}
/// <summary>
/// 文件记录选择器，用于选择需要操作的文件记录集合
/// </summary>
public interface IFileRecordSelector<TConcreteSelector> : IFileRecordSelector
    where TConcreteSelector : IFileRecordSelector<TConcreteSelector>
{
    /// <summary>
    /// 子集
    /// <para>针对当前记录集合选取子集</para>
    /// </summary>
    /// <param name="predicate"></param>
    /// <returns></returns>
    new TConcreteSelector Where(Func<IFileRecord, bool> predicate);

    /// <summary>
    /// 子集
    /// <para>针对当前记录集合选取子集</para>
    /// </summary>
    /// <param name="predicate"></param>
    /// <returns></returns>
    new TConcreteSelector Where(Func<IFileRecord, int, bool> predicate);
}

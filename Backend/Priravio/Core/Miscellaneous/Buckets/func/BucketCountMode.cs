namespace Priravio.Core.Miscellaneous.Buckets.func;

/// <summary>
/// 容器计数方式：<c>a</c> 为整个切片；<c>b</c> 为已添加的元素（随 Add 增长）。
/// </summary>
internal enum BucketCountMode {
    a,
    b
}

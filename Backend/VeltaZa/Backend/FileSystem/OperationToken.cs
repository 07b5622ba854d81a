namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 操作的取消标记
/// </summary>
internal class OperationToken
{
    public static readonly OperationToken None = new(CancellationToken.None);

    public OperationToken(CancellationToken cancellationToken)
    {
        CancellationToken = cancellationToken;
    }

    public CancellationToken CancellationToken { get; }
}

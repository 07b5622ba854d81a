namespace Priravio.Ddd.Domain.Auditing;

/// <summary>
/// An entity that keeps when it was last changed.
/// </summary>
public interface IHasModificationTime
{
    DateTime LastModificationTime { get; set; }
}

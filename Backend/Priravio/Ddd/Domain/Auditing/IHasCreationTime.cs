namespace Priravio.Ddd.Domain.Auditing;

/// <summary>
/// An entity that keeps when it was created.
/// </summary>
public interface IHasCreationTime
{
    DateTime CreationTime { get; set; }
}

namespace Priravio.Ddd.Domain.Auditing;

/// <summary>
/// An entity that keeps when it was deleted (none while it is not).
/// </summary>
public interface IHasDeletionTime
{
    DateTime? DeletionTime { get; set; }
}

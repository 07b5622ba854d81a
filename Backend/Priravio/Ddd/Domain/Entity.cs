namespace Priravio.Ddd.Domain;

/// <summary>
/// An entity of the domain, known by its key.
/// </summary>
public abstract class Entity<TKey>
{
    public virtual TKey Id { get; set; }
}

namespace Priravio.Ddd.Domain.Auditing;

/// <summary>
/// An entity that keeps when it was created and may keep the user (of key <typeparamref name="TUserKey"/>) who created it.
/// </summary>
public interface IMayHaveCreationAudited<TUserKey> : IHasCreationTime
{
}

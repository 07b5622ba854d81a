using System;

/// <summary>
/// No entity of the given type has the given identifier.
/// </summary>
internal class EntityNotFoundException : RepositoryException
{
	public EntityNotFoundException(object id, Type entityType, Exception inner)
		: base($"Entity {entityType?.FullName} #{id} not found", inner)
	{
		Id = id;
		EntityType = entityType;
	}

	public object Id { get; }

	public Type EntityType { get; }
}

using System;

namespace Priravio.Ddd.Domain;

/// <summary>
/// The domain context: creates the ids of new domain objects.
/// </summary>
internal interface IDomainContext
{
	Guid NewId();
}

/*
 * Hands out new Guid identifiers by delegating to GuidGenerator.NewId, with one shared static
 * instance.
 */
using System;

namespace Priravio.Ddd.Domain;

internal sealed class DomainContext : IDomainContext
{
	public Guid NewId()
	{
		return GuidGenerator.NewId();
	}

	public static readonly DomainContext Instance = new DomainContext();
}

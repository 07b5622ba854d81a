using System;

namespace Priravio.Ddd.Domain;

internal sealed class DomainContext : gh_eval_ami
{
	public Guid eval_ky()
	{
		return GuidGenerator.NewId();
	}

	public static readonly DomainContext Instance = new DomainContext();
}

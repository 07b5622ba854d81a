/*
 * Registers DomainContext as the scoped IDomainContext, so each service scope resolves its own
 * instance rather than the static one.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Ddd.Domain;

internal static class DomainInitializer
{
	public static void AddDomainContext(this IServiceCollection services)
	{
		services.AddScoped<IDomainContext, DomainContext>();
	}
}

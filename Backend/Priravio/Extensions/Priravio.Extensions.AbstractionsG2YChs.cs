/*
 * Contract each loadable extension implements to register its services at startup.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Extensions;

public interface IExtension
{
	void ConfigureServices(ExtensionServiceConfigurationContext context);
}

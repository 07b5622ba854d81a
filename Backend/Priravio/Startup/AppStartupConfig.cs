/*
 * Declares tenant setup contracts: one registers services, and the derived one also configures the
 * application pipeline.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Startup;

internal interface AppStartupTenantServiceCollectionSetup
{
    void ConfigureServices(IServiceCollection services);
}

internal interface AppStartupTenantApplicationSetup : AppStartupTenantServiceCollectionSetup
{
    void Configure(IApplicationBuilder app);
}

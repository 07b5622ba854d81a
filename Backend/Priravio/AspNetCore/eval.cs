/*
 * Starts a saga app from an ASP.NET Core WebApplicationBuilder, either by type parameter or by
 * Type, through InitiateSaga on the builder's service collection. Each overload wraps the caller's
 * callback so that the host configuration reaches the app's builder before that callback runs.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.AspNetCore
{
    internal static class WebApplicationBuilderExtension
    {
        public static async Task<SagaAppInstance> UseSaga<T>(this WebApplicationBuilder builder, Action<SagaApp> configureApp = null) where T : ISagaApp
        {
            return await builder.Services.InitiateSaga<T>(new Action<SagaApp>((app) =>
            {
                // Runs before configureApp, so the callback gets an app that already has the host
                // configuration. A null configureApp is skipped.
                app.GetBuilder().UseConfiguration((IConfiguration)builder.Configuration);
                configureApp?.Invoke(app);
            })).ConfigureAwait(false);
        }

        public static async Task<SagaAppInstance> UseSaga(this WebApplicationBuilder builder, Type sagaAppType, Action<SagaApp> configureApp = null)
        {
            return await builder.Services.InitiateSaga(sagaAppType, new Action<SagaApp>((app) =>
            {
                // Uses the same order as the generic overload: host configuration first, then the
                // optional callback.
                app.GetBuilder().UseConfiguration((IConfiguration)builder.Configuration);
                configureApp?.Invoke(app);
            })).ConfigureAwait(false);
        }
    }
}

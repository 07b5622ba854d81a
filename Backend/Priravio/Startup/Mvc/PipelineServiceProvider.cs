using Microsoft.AspNetCore.Builder;

namespace Priravio.Startup.Mvc
{
    /// <summary>
    /// The services the modules' part of the HTTP pipeline sees: the program's services, and the application builder
    /// (held as <see cref="ObjectAccessor{T}"/>, which <c>context.GetApplicationBuilder()</c> resolves).
    /// </summary>
    internal class PipelineServiceProvider : IServiceProvider
    {
        private readonly ObjectAccessor<IApplicationBuilder> _applicationBuilder;
        private readonly IServiceProvider _services;

        public PipelineServiceProvider(IApplicationBuilder app)
        {
            _applicationBuilder = new ObjectAccessor<IApplicationBuilder>(app);
            _services = app.ApplicationServices;
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(ObjectAccessor<IApplicationBuilder>) ? _applicationBuilder : _services.GetService(serviceType);
        }
    }
}

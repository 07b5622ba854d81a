using Castle.DynamicProxy;
using Castle.MicroKernel.Proxy;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// Aspect proxies: a component registered with interceptors is built by the container as a proxy; its proxy takes the
    /// bootstrap's binding options (generation hook, interceptor selector, mixins).
    /// </summary>
    internal static class BootstrapApplicationProxy
    {
        public static void RegisterAspectProxy(IServiceCollection services, ProxyGenerationOptions bindingOptions)
        {
            var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(services);
            container.Kernel.ComponentModelCreated += model =>
            {
                if (!model.HasInterceptors)
                {
                    return;
                }

                var proxyOptions = model.ObtainProxyOptions();
                if (bindingOptions.Hook != null)
                {
                    proxyOptions.Hook = new Castle.MicroKernel.InstanceReference<IProxyGenerationHook>(bindingOptions.Hook);
                }

                if (bindingOptions.Selector != null)
                {
                    proxyOptions.Selector = new Castle.MicroKernel.InstanceReference<IInterceptorSelector>(bindingOptions.Selector);
                }

                foreach (var mixin in bindingOptions.MixinsAsArray())
                {
                    proxyOptions.AddMixinReference(new Castle.MicroKernel.InstanceReference<object>(mixin));
                }
            };
        }
    }
}

// Names the callers of part 030 (Priravio.AspNetCore.Mvc.Conventions) use for classes of this part and of 044.
global using RemoteApiParameterLocation = Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies.ProxyParameterSource;
global using ServiceConventionControllerFeatureProvider = global::ServiceControllerFeatureProvider;
global using Disposable = global::DelegateDisposable;
// The registries are named without their namespace by the app parts that fill them (010).
global using IServiceConventionRegistry = Priravio.ServiceConvention.IServiceConventionRegistry;
global using IAppServiceContractRegistry = Priravio.ServiceConvention.IAppServiceContractRegistry;

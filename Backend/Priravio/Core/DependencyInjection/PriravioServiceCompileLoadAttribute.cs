/*
 * Works out which service types an implementation type is registered under. It collects the
 * service attributes on the type, including inherited ones. It then merges the service types that
 * each attribute exposes for that type and removes duplicates.
 */
namespace Priravio.Core.DependencyInjection;

/// <summary>
/// 根据类型上声明的服务特性解析该类型应注册的服务类型。
/// </summary>
/// <remarks>类型未声明任何服务特性时，使用注册自身及其实现接口的默认特性。</remarks>
internal static class PriravioServiceDescriptors {
    /// <summary>
    /// Used only when the type has no service attribute at all. Declaring any attribute replaces
    /// this self-plus-defaults registration completely rather than adding to it.
    /// </summary>
    private static readonly PriravioServiceCompileLoadAttribute DefaultAttribute = new PriravioServiceCompileLoadAttribute() {
        IncludeSelf = true,
        IncludeDefaults = true
    };

    /// <summary>
    /// 获取指定实现类型应注册的全部服务类型（已去重）。
    /// </summary>
    /// <param name="serviceType">要解析的实现类型。</param>
    /// <returns>服务类型列表。</returns>
    public static List<Type> GetServiceTypes(Type serviceType) =>
        serviceType.GetCustomAttributes(inherit: true)
            .OfType<PriravioServiceAttribute>()
            .DefaultIfEmpty(DefaultAttribute)
            .SelectMany(attribute => attribute.GetExposedServiceTypes(serviceType))
            .Distinct()
            .ToList();
}

/*
 * Collects one service type, an optional implementation type, extra forward types and a lifetime
 * through chained calls, then writes them into an IServiceCollection as ServiceDescriptor entries.
 * Forward types are checked against the implementation type whenever both are known: in As if an
 * implementation is already set, otherwise later in ImplementedBy. Apply checks everything again
 * before adding anything. Apply adds one descriptor for the service type, then one per forward
 * type, all with the same implementation type and lifetime. Calls may come in any order; only the
 * state at Apply time counts.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Core.DependencyInjection;

/// <summary>
/// 服务注册的构建器，支持配置实现类型、转发类型和生命周期。
/// </summary>
/// <remarks>通过此类型可链式配置服务的实现类型、转发类型及其生命周期，并将其写入服务集合。</remarks>
internal class PriravioServiceRegistrationBuilder {
    /// <summary>
    /// Stays null until the first accepted As call, so a builder with no forwards allocates no
    /// list; it never holds the service type itself or a duplicate.
    /// </summary>
    private List<Type>? _forwardTypes;
    /// <summary>
    /// Transient unless a lifetime method is called; the last such call wins.
    /// </summary>
    private ServiceLifetime _lifetime = ServiceLifetime.Transient;

    /// <summary>
    /// 使用指定的服务类型创建构建器。
    /// </summary>
    /// <param name="serviceType">要注册的服务类型，必须为引用类型。</param>
    /// <exception cref="ArgumentException"><paramref name="serviceType"/> 不是引用类型时抛出。</exception>
    public PriravioServiceRegistrationBuilder(Type serviceType) {
        // Value types are rejected up front because Apply registers the type as a class-style
        // service and As applies the same rule to forward types.
        if (serviceType.IsValueType) {
            throw new ArgumentException("Service type must be a reference type.", nameof(serviceType));
        }

        ServiceType = serviceType;
    }

    /// <summary>
    /// 要注册的服务类型。
    /// </summary>
    public Type ServiceType { get; }

    /// <summary>
    /// 服务的实现类型；未设置时使用服务类型本身。
    /// </summary>
    public Type? ImplementationType { get; private set; }

    /// <summary>
    /// 服务生命周期。
    /// </summary>
    public ServiceLifetime Lifetime => _lifetime;

    /// <summary>
    /// 已添加的服务转发类型。
    /// </summary>
    public IReadOnlyList<Type>? ForwardTypes => _forwardTypes;

    /// <summary>
    /// 为指定的服务类型创建构建器。
    /// </summary>
    /// <typeparam name="TService">要注册的服务类型。</typeparam>
    /// <returns>新的构建器实例。</returns>
    public static PriravioServiceRegistrationBuilder For<TService>() where TService : class =>
        new PriravioServiceRegistrationBuilder(typeof(TService));

    /// <summary>
    /// 设置服务的实现类型，并校验已添加的转发类型。
    /// </summary>
    /// <typeparam name="TImplementation">服务的实现类型。</typeparam>
    /// <returns>当前构建器实例。</returns>
    /// <exception cref="ArgumentException">实现类型未实现某个转发类型时抛出。</exception>
    public PriravioServiceRegistrationBuilder ImplementedBy<TImplementation>() where TImplementation : class {
        var implementationType = typeof(TImplementation);
        // The implementation type is assigned before the loop, so it stays set even if a forward
        // type then fails validation and this method throws.
        ImplementationType = implementationType;

        var forwardTypes = _forwardTypes;

        if (forwardTypes is null) {
            return this;
        }

        // Forward types added before an implementation existed were never checked in As; this loop
        // checks them now. For example, As<IFoo>() followed by ImplementedBy<Bar>() throws here
        // when Bar does not implement IFoo.
        foreach (var forwardType in forwardTypes) {
            if (forwardType == ServiceType) {
                continue;
            }

            ValidateImplementationType(forwardType, implementationType, nameof(forwardType));
        }

        return this;
    }

    /// <summary>
    /// 添加额外的服务转发类型。
    /// </summary>
    /// <remarks>可链式调用以注册额外的转发类型；参数不能为 null，且转发类型必须和当前实现类型兼容。</remarks>
    /// <param name="forwardType">额外的服务转发类型。</param>
    /// <returns>当前构建器实例。</returns>
    /// <exception cref="ArgumentNullException"><paramref name="forwardType"/> 为 null 时抛出。</exception>
    /// <exception cref="ArgumentException"><paramref name="forwardType"/> 不是引用类型或未被实现类型实现时抛出。</exception>
    public PriravioServiceRegistrationBuilder As(Type forwardType) {
        if (forwardType is null) {
            throw new ArgumentNullException(nameof(forwardType));
        }

        if (forwardType.IsValueType) {
            throw new ArgumentException("Forward type must be a reference type.", nameof(forwardType));
        }

        // The check runs before the service-type and duplicate tests, so even a forward type that
        // is then ignored must be compatible with a known implementation.
        if (ImplementationType is { } implementationType) {
            ValidateImplementationType(forwardType, implementationType, nameof(forwardType));
        }

        // Apply already registers the service type, so adding it again as a forward would give a
        // second descriptor for it.
        if (forwardType == ServiceType) {
            return this;
        }

        if (_forwardTypes is { Count: > 0 } && _forwardTypes.Contains(forwardType)) {
            return this;
        }

        // The list is created on first use; for example, As<IA>().As<IA>() stores IA once.
        _forwardTypes ??= [];
        _forwardTypes.Add(forwardType);

        return this;
    }

    /// <summary>
    /// 添加额外的服务转发类型。
    /// </summary>
    /// <typeparam name="TForwardService">额外的服务转发类型。</typeparam>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder As<TForwardService>() where TForwardService : class =>
        As(typeof(TForwardService));

    /// <summary>
    /// 配置当前服务注册使用单例生命周期。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder Singleton() => WithLifetime(ServiceLifetime.Singleton);

    /// <summary>
    /// 配置当前服务注册使用作用域生命周期。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder Scoped() => WithLifetime(ServiceLifetime.Scoped);

    /// <summary>
    /// 配置当前服务注册使用瞬时生命周期。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder Transient() => WithLifetime(ServiceLifetime.Transient);

    /// <summary>
    /// 配置当前服务注册使用单例生命周期，等同于 <see cref="Singleton"/>。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder SingleInstance() => Singleton();

    /// <summary>
    /// 配置当前服务注册使用作用域生命周期，等同于 <see cref="Scoped"/>。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder InstancePerScope() => Scoped();

    /// <summary>
    /// 配置当前服务注册使用瞬时生命周期，等同于 <see cref="Transient"/>。
    /// </summary>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder InstancePerDependency() => Transient();

    /// <summary>
    /// 配置当前服务注册的生命周期。
    /// </summary>
    /// <param name="lifetime">服务生命周期。</param>
    /// <returns>当前构建器实例。</returns>
    public PriravioServiceRegistrationBuilder WithLifetime(ServiceLifetime lifetime) {
        // No ordering with the other calls matters, because the lifetime is read only when Apply
        // builds each descriptor.
        _lifetime = lifetime;
        return this;
    }

    /// <summary>
    /// 将服务及其转发类型写入服务集合。
    /// </summary>
    /// <param name="services">目标服务集合。</param>
    /// <exception cref="ArgumentNullException"><paramref name="services"/> 为 null 时抛出。</exception>
    public void Apply(IServiceCollection services) {
        ArgumentNullException.ThrowIfNull(services);

        // With no ImplementedBy call, the service type is registered as its own implementation, so
        // an interface service would need an implementation set first.
        var implementationType = ImplementationType ?? ServiceType;

        // ImplementedBy and As never compare the implementation with the service type itself, so
        // this is the only place that mismatch is caught, before anything is added.
        ValidateImplementationType(ServiceType, implementationType, nameof(ServiceType));
        AddDescriptor(services, ServiceType, implementationType);

        var forwardTypes = _forwardTypes;

        if (forwardTypes is null) {
            return;
        }

        // Each forward type is validated just before its own descriptor is added, so a failure
        // part-way leaves the earlier descriptors already in the collection.
        foreach (var forwardType in forwardTypes) {
            if (forwardType == ServiceType) {
                continue;
            }

            ValidateImplementationType(forwardType, implementationType, nameof(forwardType));
            AddDescriptor(services, forwardType, implementationType);
        }
    }

    /// <summary>
    /// Always appends with Add, so existing registrations for the same service type are kept
    /// alongside the new one rather than replaced.
    /// </summary>
    private void AddDescriptor(
        IServiceCollection services,
        Type serviceType,
        Type implementationType) => services.Add(new ServiceDescriptor(
        serviceType,
        implementationType,
        Lifetime
    ));

    private static void ValidateImplementationType(
        Type serviceType,
        Type implementationType,
        string parameterName) {
        // IsAssignableFrom passes when the implementation derives from or implements the service
        // type, or is the same type; for example, service IFoo with implementation Foo : IFoo
        // passes, and with an unrelated Bar it throws.
        if (!serviceType.IsAssignableFrom(implementationType)) {
            throw new ArgumentException(
                $"Implementation type '{implementationType.FullName}' must implement '{serviceType.FullName}'.",
                parameterName);
        }
    }
}

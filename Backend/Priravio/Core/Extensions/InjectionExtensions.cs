using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;


namespace Priravio.Core.Extensions;

#region 为泛型类型获取解析后的服务对象的扩展类

/// <summary>
///     为泛型类型获取解析后的服务对象的扩展类。
///     <para>
///         使用注意：
///         <para>* 为泛型类型创建提供访问者，保护外部安全访问，优化性能时机。</para>
///     </para>
/// </summary>
internal class InjectionExtForGenericServiceResolution<T> where T: class
{
	/// <summary>
	///     服务解析后对象。
	/// </summary>
	private T m_service_object;

	/// <summary>
	///     初始化 <see cref="InjectionExtForGenericServiceResolution{T}" /> 类的实例。
	/// </summary>
	/// <param name="serviceProvider">服务提供者</param>
	public InjectionExtForGenericServiceResolution(IServiceProvider serviceProvider)
	{
		ServiceProvider = serviceProvider;
	}

	/// <summary>
	///     服务提供者
	/// </summary>
	private IServiceProvider ServiceProvider { get; }

	/// <summary>
	///     尝试为泛型类型获取解析后的服务对象，如果没有找到则返回 null。
	/// </summary>
	public T GetAwaitService()
	{
		if (m_service_object == null)
		{
			try
			{
				m_service_object = ServiceProvider.GetService<T>();
			}catch(Exception ex)
			{
				throw new ExtForException($"Failed Resolve Service '{typeof(T).FullName}': {ex.Message}", ex);
			}
		}

		return m_service_object;
	}

	/// <summary>
	///     尝试为泛型类型获取解析后的服务对象，如果没有找到则抛出异常。
	/// </summary>
	public T GetAwaitServiceOrException()
	{
		if (m_service_object == null)
		{
			m_service_object = GetAwaitService() ?? throw new InvalidOperationException($"NoServiceRegistered {typeof(T).FullName}");
		}

		return m_service_object;
	}
}

/// <summary>
///     为泛型类型提供解析后服务对象的访问者。
/// </summary>
internal class InjectionExtForGenericServiceAccessor<T> where T: class
{
	/// <summary>
	///     服务解析后对象。
	/// </summary>
	private T m_service_object;

	/// <summary>
	///     初始化 <see cref="InjectionExtForGenericServiceAccessor{T}" /> 类的实例。
	/// </summary>
	/// <param name="serviceProvider">服务提供者</param>
	public InjectionExtForGenericServiceAccessor(IServiceProvider serviceProvider)
	{
		ServiceProvider = serviceProvider;
	}

	/// <summary>
	///     服务提供者
	/// </summary>
	private IServiceProvider ServiceProvider { get; }

	/// <summary>
	///     尝试为泛型类型获取解析后的服务对象，如果没有找到则返回 null。
	/// </summary>
	public T GetAwaitService()
	{
		if (m_service_object == null)
		{
			try
			{
				m_service_object = ServiceProvider.GetService<T>();
			}catch(Exception ex)
			{
				throw new ExtForException($"Failed Resolve Service '{typeof(T).FullName}': {ex.Message}", ex);
			}
		}

		return m_service_object;
	}

	/// <summary>
	///     尝试为泛型类型获取解析后的服务对象，如果没有找到则抛出异常。
	/// </summary>
	public T GetAwaitServiceOrException()
	{
		if (m_service_object != null)
			return m_service_object;

		return GetAwaitService() ?? throw new InvalidOperationException($"NoServiceRegistered {typeof(T).FullName}");
	}
}
#endregion

#region 复杂的服务拓展

/// <summary>
///     用于 <see cref="IServiceCollection"/> 拓展方法
/// </summary>
internal static class InjectionExtensions
{
	/// <summary>
	///     从集合中获取指定类型的注册服务
	/// </summary>
	/// <typeparam name="T">泛型参数</typeparam>
	/// <param name="services">依赖注入服务集合</param>
	/// <returns>注册服务对象</returns>
	public static T GetRegisterService<T>(this IServiceCollection services)
	{
		return (T)services.FirstOrDefault(f => f.ServiceType == typeof(T))?.ImplementationInstance;
	}

	/// <summary>
	///     从集合中获取指定类型的注册服务
	/// </summary>
	/// <typeparam name="T">泛型参数</typeparam>
	/// <param name="services">依赖注入服务集合</param>
	/// <returns>注册服务对象</returns>
	public static T GetRegisterServiceOrException<T>(this IServiceCollection services)
	{
		var obtainService = services.GetRegisterService<T>();
		if (obtainService is null) throw new ExtForException($"Can not find service: {typeof(T).AssemblyQualifiedName}");

		return obtainService;
	}

	/// <summary>
	///     获取服务作用域范围的对象
	/// </summary>
	/// <typeparam name="T">泛型参数</typeparam>
	/// <param name="scope">作用域范围</param>
	/// <returns>获取的对象结果</returns>
    public static T GetRequiredServiceOrNull<T>(this IServiceScope scope)
	{
		return scope.ServiceProvider.GetService<T>();
	}

	/// <summary>
	///     获取服务范围中必须存在的对象
	/// </summary>
	/// <typeparam name="T">泛型参数</typeparam>
	/// <param name="scope">作用域范围</param>
	/// <returns>服务对象返回值</returns>
    public static T GetRequiredServiceDirect<T>(this IServiceScope scope)
	{
		return scope.ServiceProvider.GetRequiredService<T>();
	}

	/// <summary>
	///     请求服务作用域中 服务提供者 的获取的服务列表
	/// </summary>
	/// <typeparam name="T">泛型参数</typeparam>
	/// <param name="scope">作用域范围</param>
	/// <returns>服务列表返回值</returns>
	public static IEnumerable<T> GetRequiredListService<T>(this IServiceScope scope)
	{
		return scope.ServiceProvider.GetServices<T>();
	}

	/// <summary>
	///     在服务集合中添加服务注册。
	/// </summary>
	/// <param name="services">依赖注入服务集合</param>
	/// <param name="registrations">注册项条目集合</param>
	public static IServiceCollection AddRegisteredServices(this IServiceCollection services, params RegisteredServicesExtForRegisteredParser[] registrations)
	{
		ArgumentNullException.ThrowIfNull(services);

		ArgumentNullException.ThrowIfNull(registrations);

		for (var i = 0; i < registrations.Length; i++)
		{
			var registration = registrations[i];
			if (registration == null)
				throw new ArgumentException("Registration entries cannot be null.", nameof(registrations));

			registration.Apply(services);
		}

		return services;
	}

	/// <summary>
	///     创建用于注册服务用途的帮助类对象
	/// </summary>
	/// <typeparam name="TService">泛型参数</typeparam>
    public static RegisteredServicesExtForRegisteredParser Create<TService>()
		where TService : class
	{
		return RegisteredServicesExtForRegisteredParser.For<TService>();
	}
}
#endregion

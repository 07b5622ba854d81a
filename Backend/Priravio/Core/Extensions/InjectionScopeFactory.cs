using System;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Core.Extensions;

/// <summary>
///     服务作用域的创建工具
/// </summary>
internal class InjectionScopeFactory : IInjectionScopeFactory
{
	/// <summary>
	///     服务提供者
	/// </summary>
	private readonly IServiceProvider m_service_provider;

	/// <summary>
	///     服务作用域工厂
	/// </summary>
	private readonly IServiceScopeFactory m_scope_factory;

	/// <summary>
	///     初始化 <see cref="InjectionScopeFactory" /> 类的实例。
	/// </summary>
	/// <param name="serviceProvider">服务提供者</param>
	/// <param name="scopeFactory">服务作用域工厂</param>
	public InjectionScopeFactory(IServiceProvider serviceProvider, IServiceScopeFactory scopeFactory)
	{
		m_service_provider = serviceProvider;
		m_scope_factory    = scopeFactory;
	}

	/// <summary>
	///     创建新的服务作用域
	/// </summary>
	public IServiceScope CreateScope()
	{
		// Every call makes a new scope. The caller owns it and must dispose it, which also
		// disposes the scoped services resolved from it.
		return m_scope_factory.CreateScope();
	}
}

using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Core.Extensions;

/// <summary>
///     服务作用域的创建工具
/// </summary>
internal interface IInjectionScopeFactory
{
	/// <summary>
	///     创建新的服务作用域
	/// </summary>
	IServiceScope CreateScope();
}

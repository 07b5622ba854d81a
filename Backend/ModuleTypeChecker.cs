using System;
using Priravio.Modules;

/// <summary>
/// 模块类型检查
/// </summary>
internal static class ModuleTypeChecker
{
	/// <summary>
	/// 类型不是模块时抛出异常
	/// </summary>
	public static void CheckModuleType(Type moduleType)
	{
		if (moduleType.IsAbstract || !typeof(IModule).IsAssignableFrom(moduleType))
		{
			throw new ArgumentException("Given type is not a module: " + moduleType.AssemblyQualifiedName, nameof(moduleType));
		}
	}
}

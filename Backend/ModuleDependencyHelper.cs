/*
 * Gathers every module type reachable from a starting module through GetDependedTypes, walking
 * depth-first and logging each new type once as an indented tree line. The shared set both holds
 * the result and stops revisits, so shared or cyclic dependencies are walked only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

internal static class ModuleDependencyHelper
{
	public static HashSet<Type> GetAllDependencies(Type moduleType, ILogger logger)
	{
		HashSet<Type> moduleTypes = new HashSet<Type>();
		AddModuleAndDependencies(moduleTypes, moduleType, logger);
		return moduleTypes;
	}

	public static List<Type> GetDirectDependencies(Type moduleType)
	{
		ModuleTypeChecker.CheckModuleType(moduleType);
		return AttributeTypeResolver.GetDependedTypes(moduleType).ToList();
	}

	private static void AddModuleAndDependencies(HashSet<Type> moduleTypes, Type moduleType, ILogger logger, int depth = 0)
	{
		ModuleTypeChecker.CheckModuleType(moduleType);
		if (moduleTypes.Contains(moduleType))
		{
			return;
		}
		moduleTypes.Add(moduleType);
		// Indent is two spaces per level, so depth 2 gives four spaces.
		logger.LogInformation("{Indent}- {FullName}", new string(' ', depth * 2), moduleType.FullName);
		foreach (Type dependedModuleType in GetDirectDependencies(moduleType))
		{
			AddModuleAndDependencies(moduleTypes, dependedModuleType, logger, depth + 1);
		}
	}
}

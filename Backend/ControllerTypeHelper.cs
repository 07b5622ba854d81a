/*
 * Decides whether a type is an MVC controller by reusing ASP.NET Core's ControllerFeatureProvider
 * rules. It also decides whether a type is a non-abstract type assignable to IRemoteService.
 */
using Microsoft.AspNetCore.Mvc.Controllers;
using System;
using System.Reflection;

internal static class ControllerTypeHelper
{
	/// <summary>
	/// Subclassing is what makes the protected IsController of ControllerFeatureProvider callable
	/// from here.
	/// </summary>
	private class ControllerTypeChecker : ControllerFeatureProvider
	{
		public bool Check(TypeInfo typeInfo)
		{
			return base.IsController(typeInfo);
		}
	}

	private static readonly ControllerTypeChecker Checker;

	public static bool IsController(TypeInfo typeInfo)
	{
		return Checker.Check(typeInfo);
	}

	public static bool IsController<T>(TypeInfo typeInfo)
	{
		// Checks assignability to T before applying the standard controller rules.
		return typeof(T).IsAssignableFrom(typeInfo) && Checker.Check(typeInfo);
	}

	public static bool IsServiceType(TypeInfo typeInfo)
	{
		return !typeInfo.IsAbstract && typeof(IRemoteService).IsAssignableFrom(typeInfo);
	}

	static ControllerTypeHelper()
	{
		Checker = new ControllerTypeChecker();
	}
}

/*
 * Bundles per-controller data for service conventions: the controller type, its ControllerModel,
 * the convention options and a root path. It also holds a RemoteServiceAttribute looked up from
 * the controller type.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Priravio.AspNetCore.Mvc.Conventions;
using System;
using System.Reflection;

internal class ServiceControllerInfo
{
	public readonly Type ControllerType;

	public readonly ServiceConventionOptions Setting;

	public readonly ControllerModel ControllerModel;

	public string RootPath { get; set; }

	public ServiceControllerInfo(Type controllerType, ControllerModel controllerModel, ServiceConventionOptions setting, string rootPath)
	{
		RootPath = rootPath;
		ControllerType = controllerType;
		Setting = setting;
		ControllerModel = controllerModel;
		// Resolved once here from controllerType. Unlike the readonly fields, this attribute and
		// RootPath stay settable after construction.
		RemoteServiceAttribute = ReflectionHelper.GetSingleAttributeOfMemberOrDeclaringTypeOrDefault<RemoteServiceAttribute>(controllerType, null, true);
	}

	public RemoteServiceAttribute RemoteServiceAttribute { get; set; }
}

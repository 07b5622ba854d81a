using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Priravio.AspNetCore.Mvc.Conventions;
using System;
using System.Reflection;

internal class ServiceControllerInfo
{
	public readonly Type ControllerType;

	public readonly gh_eval_bm6 Setting;

	public readonly ControllerModel ControllerModel;

	public string RootPath { get; set; }

	public ServiceControllerInfo(Type controllerType, ControllerModel controllerModel, gh_eval_bm6 setting, string rootPath)
	{
		RootPath = rootPath;
		ControllerType = controllerType;
		Setting = setting;
		ControllerModel = controllerModel;
		RemoteServiceAttribute = gh_eval_ahk.GetSingleAttributeOfMemberOrDeclaringTypeOrDefault<RemoteServiceAttribute>((MemberInfo)controllerType, (RemoteServiceAttribute)null, true);
	}

	public RemoteServiceAttribute RemoteServiceAttribute { get; set; }
}

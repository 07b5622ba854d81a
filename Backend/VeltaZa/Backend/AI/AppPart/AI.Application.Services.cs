/*
 * Registers the AI setting and AI device application-service interfaces with the service
 * convention registry, describing each under a name and listing the methods it exposes.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Priravio.ServiceConvention;

namespace VeltaZa.Backend.AI.AppPart
{
	internal class AIServiceConventions
	{
		public static void Register(IServiceProvider serviceProvider)
		{
			Register(serviceProvider.GetRequiredService<IServiceConventionRegistry>());
		}

		public static void Register(IServiceConventionRegistry registry)
		{
			// Each Method entry pairs a lambda calling one interface method with a name string,
			// plus an array holding the argument's name for the two methods that take one.
			registry.Register<IAISettingAppService>(registry.Describe<IAISettingAppService>("AISettingAppService")
				.Method(service => service.UpdateAsync(null), "UpdateAsync", new[] { "model" })
				.Method(service => service.Get(), "Get"));
			registry.Register<IAIDeviceAppService>(registry.Describe<IAIDeviceAppService>("AIDeviceAppService")
				.Method(service => service.GetAllDeviceInfo(false), "GetAllDeviceInfo", new[] { "doCheck" })
				.Method(service => service.GetAllDeviceCheckResult(), "GetAllDeviceCheckResult")
				.Method(service => service.CheckAllDevice(), "CheckAllDevice"));
		}
	}
}

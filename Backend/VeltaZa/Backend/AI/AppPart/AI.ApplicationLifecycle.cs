/*
 * Wires the AI application part into the host's module lifecycle. In the configure step it
 * registers the camera config converter, device info analyzer and device info enhancer as Windsor
 * singletons and adds the AutoMapper profile. In the later build step, once a service provider
 * exists, it registers the AI service conventions. The profile below has AutoMapper construct each
 * device DTO through DeviceProfileHelper.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Priravio.Data.NHibernate;
using Priravio.Modularity;
using Priravio.ServiceConvention;
using Castle.MicroKernel.Registration;
using Priravio.DependencyInjection.Castle;
using Priravio.Startup.Init;
using AutoMapper;
using FluentNHibernate.Cfg;
using VeltaZa.AI;
using VeltaZa.Indexing.Contracts;
using Priravio.Core;
using Priravio.ObjectMapper;
using NHibernateConfiguration = NHibernate.Cfg.Configuration;

namespace VeltaZa.Backend.AI.AppPart
{
	[DependsOn(new[] { typeof(AIModule) })]
	internal class AIAppPartModule : ApplicationLifecycleModule
	{
		public AIAppPartModule(IConfiguration configuration, IHostEnvironment environment)
		{
		}

		public override void OnApplicationLifecycleConfigure(IContainerConfigurer containerConfigurer)
		{
			base.OnApplicationLifecycleConfigure(containerConfigurer);
			// DeviceInfoAnalyzeCore is forwarded both to itself and to IStartupInitializer; with a
			// singleton lifestyle, Windsor hands out one shared instance for either service.
			WindsorContainerExtensions.GetWindsorContainer(containerConfigurer.Container).Register(new IRegistration[]
			{
				For<CameraConfigConverter>().Forward<ICameraConfigConverter>().LifestyleSingleton(),
				For<DeviceInfoAnalyzeCore>().Forward<DeviceInfoAnalyzeCore>().Forward<IStartupInitializer>().LifestyleSingleton(),
				For<DeviceInfoEnhancer>().Forward<IDeviceInfoEnhancer>().LifestyleSingleton()
			});
			CachedMapConfig.Add<AIAppPartMapperProfile>(containerConfigurer.Container);
		}

		public override void OnApplicationLifecycleBuild(IWindsorContainerHolder containerHolder)
		{
			base.OnApplicationLifecycleBuild(containerHolder);
			// This runs here rather than in the configure step because it resolves the convention
			// registry from the holder's service provider.
			AIServiceConventions.Register(containerHolder.ServiceProvider);
		}

		public static ComponentRegistration<T> For<T>() where T : class
		{
			return Component.For<T>();
		}

		// Leaves both the NHibernate configuration and the fluent mappings unchanged.
		private class MappingConfigurer : IFluentMappingConfigurer
		{
			public void Configure(NHibernateConfiguration configuration, MappingConfiguration mappings)
			{
			}
		}
	}

	internal class AIAppPartMapperProfile : Profile
	{
		public AIAppPartMapperProfile()
		{
			// The lambda's src has the map's source type, so the compiler picks the matching ToDto
			// overload. The DeviceProfile and ExecutionDeviceInfo maps reach overloads that switch
			// to the GPU or CPU form at runtime.
			CreateMap<GpuInfo, GpuInfoDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<DeviceIdentity, DeviceIdentityDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<DeviceProfile, DeviceProfileDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<ExecutionDeviceInfo, ExecutionDeviceDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<CpuExecutionDeviceInfo, CpuExecutionDeviceDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<CpuDeviceProfile, CpuDeviceProfileDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<GpuExecutionDeviceInfo, GpuExecutionDeviceDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<GpuDeviceProfile, GpuDeviceProfileDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
			CreateMap<AllDeviceInfo, AllDeviceInfoDto>().ConstructUsing(src => DeviceProfileHelper.ToDto(src));
		}
	}
}

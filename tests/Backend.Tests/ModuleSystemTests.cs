using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Priravio.Modularity;
using Priravio.Startup;
using Priravio.Utilities;
using Xunit;

namespace Backend.Tests;

public class ModuleSystemTests
{
    internal static readonly List<string> Calls = new();

    internal class RecordingModule : PriravioModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            base.ConfigureServices(context);
            lock (Calls) Calls.Add("services:" + GetType().Name);
        }

        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            lock (Calls) Calls.Add("init:" + GetType().Name);
        }
    }

    [DependsOn(typeof(StoreModule), typeof(WebModule))]
    internal class RootModule : RecordingModule;

    [DependsOn(typeof(CoreModule))]
    internal class StoreModule : RecordingModule;

    [DependsOn(typeof(CoreModule))]
    internal class WebModule : RecordingModule;

    internal class CoreModule : RecordingModule;

    [DependsOn(typeof(CycleBModule))]
    internal class CycleAModule : RecordingModule;

    [DependsOn(typeof(CycleAModule))]
    internal class CycleBModule : RecordingModule;

    [Fact]
    public void Modules_are_set_up_and_initialized_after_the_modules_they_depend_on()
    {
        lock (Calls) Calls.Clear();
        var services = new ServiceCollection();
        var startup = AppModuleSystemStartup.Setup<RootModule>(services, new ConfigurationBuilder().Build(), new HostingEnvironment(), null);
        startup.Initialize(services.BuildServiceProvider());

        var order = Calls.Where(c => c.StartsWith("services:")).Select(c => c[9..]).ToList();
        Assert.Equal(4, order.Count);
        Assert.Equal("CoreModule", order[0]);
        Assert.Equal("RootModule", order[3]);
        Assert.Equal(order, Calls.Where(c => c.StartsWith("init:")).Select(c => c[5..]).ToList());
        Assert.Same(startup, services.BuildServiceProvider().GetRequiredService<AppStartup>());
    }

    [Fact]
    public void A_dependency_cycle_stops_the_setup()
    {
        var error = Assert.Throws<ArgumentException>(() => AppModuleSystemStartup.Setup<CycleAModule>(new ServiceCollection(),
            new ConfigurationBuilder().Build(), new HostingEnvironment(), null));
        Assert.Contains("Cyclic dependency", error.Message);
    }
}

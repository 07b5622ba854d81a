using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Options;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.AspNetCore.Mvc.Conventions.ApplicationModels;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using Priravio.ErrorHandling;
using Priravio.Collections.Pagination;
using Priravio.Extension.Service;
using Priravio.Startup;
using Priravio.Utilities;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

public class ConventionItemInput
{
    public string Name { get; set; }

    public int Count { get; set; }
}

public class ConventionItem
{
    public int Id { get; set; }

    public string Name { get; set; }

    public int Count { get; set; }
}

/// <summary>The contract the remote proxies of the tests are made for.</summary>
public interface IConventionTestAppService
{
    Task<ConventionItem[]> GetItems();

    Task<ConventionItem> GetItemAsync(int id);

    Task<ConventionItem> CreateItem(ConventionItemInput input);

    ConventionItem UpdateItem(int id, ConventionItemInput input);

    Task DeleteItem(int id);

    string[] Search(string text, int take);

    string Rename(string name);

    void Fail(string kind);

    Task<ApiActionResult<ConventionItem>> Check(int id);
}

internal class ConventionTestAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider), IConventionTestAppService
{
    public Task<ConventionItem[]> GetItems() => Task.FromResult(new[] { Item(1), Item(2) });

    public Task<ConventionItem> GetItemAsync(int id) => Task.FromResult(Item(id));

    public Task<ConventionItem> CreateItem(ConventionItemInput input) => Task.FromResult(new ConventionItem { Id = 10, Name = input.Name, Count = input.Count });

    public ConventionItem UpdateItem(int id, ConventionItemInput input) => new() { Id = id, Name = input.Name, Count = input.Count };

    public Task DeleteItem(int id) => Task.CompletedTask;

    public string[] Search(string text, int take) => Enumerable.Range(1, take).Select(i => text + i).ToArray();

    public string Rename(string name) => "renamed " + name;

    public void Fail(string kind)
    {
        switch (kind)
        {
            case "friendly": throw new UserFriendlyException("The item is locked.");
            case "validation": throw new ValidationException("The name is too long.");
            default: throw new InvalidOperationException("The store broke.");
        }
    }

    public Task<ApiActionResult<ConventionItem>> Check(int id) => Task.FromResult(id >= 0
        ? ApiActionResult.Success(Item(id))
        : new ApiActionResult<ConventionItem>(new ApiActionResultValues<ConventionItem> { ActionStatusCode = 2, ActionMessage = "negative" }));

    [HttpGet]
    public int Compute(int a, int b) => a + b;

    public int[] GetPage(IPagination pagination) => new[] { pagination.SkipCount, pagination.TakeCount };

    public async Task<string> Upload(IRemoteStreamContent file)
    {
        using var reader = new StreamReader(file.GetStream());
        return file.GetFileName() + ":" + await reader.ReadToEndAsync();
    }

    public IRemoteStreamContent GetFile() => new RemoteStreamContent(new MemoryStream("hello"u8.ToArray()), "hello.txt", "text/plain");

    private static ConventionItem Item(int id) => new() { Id = id, Name = "item " + id, Count = id * 10 };
}

[RemoteService(Name = "conv/named")]
internal class NamedConventionTestAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider)
{
    public int GetAnswer() => 42;
}

/// <summary>The app-service base takes an object mapper; these services map nothing.</summary>
internal class UnusedObjectMapper : IObjectMapper
{
    public TDestination Map<TSource, TDestination>(TSource source) => throw new NotSupportedException();

    public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => throw new NotSupportedException();
}

/// <summary>
/// The back end started as the program starts it, with the test app services above described to its service convention.
/// </summary>
public sealed class ConventionHostFixture : IAsyncLifetime
{
    private IHost host;

    public Uri BaseAddress { get; private set; }

    public IServiceProvider Services => host.Services;

    public HttpClient Client { get; private set; }

    public async Task InitializeAsync()
    {
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        BaseAddress = new Uri($"http://127.0.0.1:{port}/");
        host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" })
            .ConfigureServices(services =>
            {
                // What the app-service base resolves: the localizer factory (042) and an object mapper.
                services.AddGlobalization(profile, typeof(ApplicationServiceBase).Assembly);
                services.AddSingleton<IObjectMapper, UnusedObjectMapper>();

                var registry = services.AddMvcConventions();
                registry.Add(registry.Describe<ConventionTestAppService>("ConventionTestAppService")
                    .WithAction(service => service.Rename(null), "Renamed", new[] { "value" }));
                registry.Add(registry.Describe<NamedConventionTestAppService>("NamedConventionTestAppService"));
                registry.Contracts.AddContract<IConventionTestAppService, ConventionTestAppService>();
            })
            .Build();
        await host.StartAsync();
        Client = new HttpClient { BaseAddress = BaseAddress };
    }

    public async Task DisposeAsync()
    {
        Client.Dispose();
        await host.StopAsync();
        host.Dispose();
    }
}

public class ConventionTests(ConventionHostFixture fixture) : IClassFixture<ConventionHostFixture>
{
    private ControllerActionDescriptor[] Actions(Type controllerType) => fixture.Services.GetRequiredService<IActionDescriptorCollectionProvider>()
        .ActionDescriptors.Items.OfType<ControllerActionDescriptor>()
        .Where(action => action.ControllerTypeInfo.AsType() == controllerType)
        .ToArray();

    private string Route(Type controllerType, string actionName)
    {
        var action = Actions(controllerType).Single(a => a.ActionName == actionName);
        var verbs = action.ActionConstraints.OfType<HttpMethodActionConstraint>().SelectMany(c => c.HttpMethods);
        return string.Join(",", verbs) + " " + action.AttributeRouteInfo?.Template;
    }

    private static BindingSource Source(ControllerActionDescriptor action, string parameter)
        => action.Parameters.Single(p => p.Name == parameter).BindingInfo?.BindingSource;

    [Fact]
    public void App_services_get_routes_under_api_app_and_verbs_from_their_method_names()
    {
        var type = typeof(ConventionTestAppService);
        Assert.Equal("GET api/app/convention-test/items", Route(type, "GetItems"));
        Assert.Equal("GET api/app/convention-test/item/{id}", Route(type, "GetItemAsync"));
        Assert.Equal("POST api/app/convention-test/item", Route(type, "CreateItem"));
        Assert.Equal("PUT api/app/convention-test/item/{id}", Route(type, "UpdateItem"));
        Assert.Equal("DELETE api/app/convention-test/item/{id}", Route(type, "DeleteItem"));
        Assert.Equal("POST api/app/convention-test/search", Route(type, "Search"));
        // A verb attribute is kept; the name then stays whole.
        Assert.Equal("GET api/app/convention-test/compute", Route(type, "Compute"));
        // The registry's name of an action replaces the method's.
        Assert.Equal("POST api/app/convention-test/renamed", Route(type, "Renamed"));
        // [RemoteService(Name)] replaces the service segment.
        Assert.Equal("GET api/app/conv/named/answer", Route(typeof(NamedConventionTestAppService), "GetAnswer"));
    }

    [Fact]
    public void Parameters_come_from_the_route_the_query_or_the_body_and_the_registry_names_them()
    {
        var actions = Actions(typeof(ConventionTestAppService));
        Assert.Equal(BindingSource.Path, Source(actions.Single(a => a.ActionName == "UpdateItem"), "id"));
        Assert.Equal(BindingSource.Body, Source(actions.Single(a => a.ActionName == "UpdateItem"), "input"));
        Assert.Equal(BindingSource.Query, Source(actions.Single(a => a.ActionName == "Search"), "text"));
        Assert.Equal(BindingSource.Query, Source(actions.Single(a => a.ActionName == "Search"), "take"));

        var renamed = actions.Single(a => a.ActionName == "Renamed").Parameters.Single();
        Assert.Equal("value", renamed.BindingInfo.BinderModelName);
    }

    [Fact]
    public void Methods_of_the_app_service_base_are_no_actions()
    {
        var names = Actions(typeof(ConventionTestAppService)).Select(a => a.MethodInfo.DeclaringType).Distinct();
        Assert.DoesNotContain(typeof(ApplicationServiceBase), names);
    }

    [Fact]
    public async Task An_app_service_answers_its_data_as_json()
    {
        var response = await fixture.Client.GetAsync("api/app/convention-test/item/7");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("application/json", response.Content.Headers.ContentType?.MediaType);
        Assert.Equal("{\"id\":7,\"name\":\"item 7\",\"count\":70}", await response.Content.ReadAsStringAsync());

        var created = await fixture.Client.PostAsJsonAsync("api/app/convention-test/item", new ConventionItemInput { Name = "new", Count = 3 });
        Assert.Equal("{\"id\":10,\"name\":\"new\",\"count\":3}", await created.Content.ReadAsStringAsync());

        var renamed = await fixture.Client.PostAsync("api/app/convention-test/renamed?value=x", null);
        Assert.Equal("renamed x", await renamed.Content.ReadAsStringAsync());

        Assert.Equal(HttpStatusCode.MethodNotAllowed, (await fixture.Client.PostAsync("api/app/convention-test/items", null)).StatusCode);
    }

    [Theory]
    [InlineData("friendly", HttpStatusCode.BadRequest, "The item is locked.")]
    [InlineData("validation", HttpStatusCode.BadRequest, "The name is too long.")]
    [InlineData("other", HttpStatusCode.InternalServerError, "The store broke.")]
    public async Task A_failing_action_answers_an_api_error_object_with_its_status(string kind, HttpStatusCode status, string message)
    {
        var response = await fixture.Client.PostAsync($"api/app/convention-test/fail?kind={kind}", null);
        Assert.Equal(status, response.StatusCode);
        using var error = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        Assert.Equal(message, error.RootElement.GetProperty("error").GetProperty("message").GetString());
        Assert.Contains(message, error.RootElement.GetProperty("stack").GetString());
    }

    [Fact]
    public async Task An_ajax_form_request_gets_a_user_friendly_error_as_an_api_action_result()
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "api/app/convention-test/fail?kind=friendly");
        request.Headers.Add("X-Requested-With-Priravio-Ajax-Form", "PriravioAjaxForm");
        var response = await fixture.Client.SendAsync(request);
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        using var result = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        Assert.Equal(-1, result.RootElement.GetProperty("actionStatusCode").GetInt32());
        Assert.Equal("The item is locked.", result.RootElement.GetProperty("message").GetString());
        Assert.Equal("The item is locked.", result.RootElement.GetProperty("exception").GetProperty("message").GetString());
    }

    [Fact]
    public async Task Arguments_that_cannot_be_bound_answer_400_with_the_model_errors()
    {
        var response = await fixture.Client.GetAsync("api/app/convention-test/item/abc");
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.BadRequest, body);
        using var error = JsonDocument.Parse(body);
        Assert.True(error.RootElement.GetProperty("error").GetProperty("modelState").TryGetProperty("id", out _));
    }

    [Fact]
    public async Task Paginations_are_bound_from_skip_and_take_or_from_page_and_page_size()
    {
        Assert.Equal(new[] { 10, 5 }, await fixture.Client.GetFromJsonAsync<int[]>("api/app/convention-test/page?skipCount=10&takeCount=5"));
        Assert.Equal(new[] { 40, 20 }, await fixture.Client.GetFromJsonAsync<int[]>("api/app/convention-test/page?page=3&pageSize=20"));
    }

    [Fact]
    public async Task Streams_are_bound_from_form_files_and_answered_as_files()
    {
        using var form = new MultipartFormDataContent();
        form.Add(new StringContent("file text"), "file", "upload.txt");
        var upload = await fixture.Client.PostAsync("api/app/convention-test/upload", form);
        Assert.Equal("upload.txt:file text", await upload.Content.ReadAsStringAsync());

        var download = await fixture.Client.GetAsync("api/app/convention-test/file");
        Assert.Equal("text/plain", download.Content.Headers.ContentType?.MediaType);
        Assert.Equal("hello.txt", download.Content.Headers.ContentDisposition?.FileName);
        Assert.Equal("hello", await download.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task The_diagnostics_action_lists_the_routes_of_the_app_services()
    {
        var actions = await fixture.Client.GetFromJsonAsync<ConventionAppServiceActionDescriptorDiagnosticDto[]>(
            "api/app/convention-action-diagnostics/convention-app-service-actions");
        Assert.Contains(actions, a => a.ControllerName == "ConventionActionDiagnosticsAppService"
                                      && a.RouteTemplate == "api/app/convention-action-diagnostics/convention-app-service-actions"
                                      && a.HttpMethods.SequenceEqual(new[] { "GET" }));
        var update = Assert.Single(actions, a => a.ControllerName == "ConventionTestAppService" && a.ActionName == "UpdateItem");
        Assert.Equal("api/app/convention-test/item/{id}", update.RouteTemplate);
        Assert.Equal(new[] { "PUT" }, update.HttpMethods);
        Assert.Equal(BindingSource.Body.Id, update.Parameters.Single(p => p.MethodParameterName == "input").BindingSourceId);
    }

    [Fact]
    public async Task A_proxy_made_by_the_service_proxy_factory_calls_the_app_service_over_http()
    {
        using var scope = fixture.Services.CreateScope();
        var context = new RemoteApiProxyContext();
        context.SetBaseAddress(fixture.BaseAddress);
        scope.ServiceProvider.GetRequiredService<RemoteApiProxyContextAccessor>().SetCurrent(context);

        var proxy = scope.ServiceProvider.GetRequiredService<ServiceProxyFactory>().CreateProxy<IConventionTestAppService>();
        Assert.Equal(new[] { 1, 2 }, (await proxy.GetItems()).Select(i => i.Id));
        Assert.Equal("item 5", (await proxy.GetItemAsync(5)).Name);
        Assert.Equal(3, (await proxy.CreateItem(new ConventionItemInput { Name = "n", Count = 3 })).Count);
        var updated = proxy.UpdateItem(8, new ConventionItemInput { Name = "u", Count = 4 });
        Assert.Equal((8, "u", 4), (updated.Id, updated.Name, updated.Count));
        await proxy.DeleteItem(8);
        Assert.Equal(new[] { "a1", "a2", "a3" }, proxy.Search("a", 3));
        Assert.Equal("renamed r", proxy.Rename("r"));

        // An action's ApiActionResult comes back as its data or, when the action did not succeed, its outcome.
        var checkedItem = await proxy.Check(4);
        Assert.Equal((0, 4), (checkedItem.ActionStatusCode, checkedItem.Data.Id));
        var refused = await proxy.Check(-1);
        Assert.Equal((2, "negative"), (refused.ActionStatusCode, refused.ActionMessage));

        var failure = Assert.Throws<HttpRequestException>(() => proxy.Fail("friendly"));
        Assert.Contains("400", failure.Message);

        // The lazy proxy makes the same proxy when it is first used.
        var lazy = scope.ServiceProvider.GetRequiredService<ILazyServiceAccessor<IConventionTestAppService>>();
        Assert.Equal(6, (await lazy.GetValue().GetItemAsync(6)).Id);
    }
}

public class ConventionModuleTests
{
    [Fact]
    public void The_mvc_conventions_module_runs_after_the_asp_net_core_module_and_registers_the_convention()
    {
        var services = new ServiceCollection();
        var startup = AppModuleSystemStartup.Setup<MvcConventionsModule>(services, new ConfigurationBuilder().Build(),
            new HostingEnvironment { EnvironmentName = "Test" }, null);
        Assert.Equal(new[] { typeof(AspNetCoreModule), typeof(MvcConventionsModule) }, startup.Modules.Select(m => m.GetType()));

        services.AddLogging();
        services.AddControllers();
        using var provider = services.BuildServiceProvider();
        Assert.Contains(provider.GetRequiredService<IOptions<MvcOptions>>().Value.Conventions, c => c is ServiceConvention);
        Assert.IsType<ServiceConventionFacade>(provider.GetRequiredService<Priravio.ServiceConvention.IServiceConventionRegistry>());
        Assert.NotNull(provider.GetService<Microsoft.AspNetCore.Http.IHttpContextAccessor>());
    }
}

/*
 * Turns calls on a service interface into HTTP requests to a remote API and converts the responses
 * back into the method's return type. Castle DynamicProxy routes every interface call to
 * Intercept, which answers object members itself and otherwise chooses a Task<T>, Task or
 * synchronous path by return type. Each path goes through SendAsync, which looks up the cached
 * method descriptor, builds the URI from route and query arguments, attaches any JSON body and
 * sends the request. The base address comes from RemoteApiProxyContextAccessor.Current, so a
 * context must be active before any proxied call.
 */
using System.Linq;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

internal sealed class RemoteApiProxy<TService> : Castle.DynamicProxy.IInterceptor
    where TService : class
{
    /// <summary>
    /// Web defaults give camelCase names; case-insensitive matching also lets responses with
    /// differently cased property names bind.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new(JsonSerializerDefaults.Web)
    {
        PropertyNameCaseInsensitive = true
    };

    /// <summary>
    /// Resolved once per closed TService so that each call only needs MakeGenericMethod for the
    /// runtime result type.
    /// </summary>
    private static readonly MethodInfo ReadActionResultMethod =
        typeof(RemoteApiProxy<TService>).GetMethod(nameof(ReadActionResultAsync), BindingFlags.Static | BindingFlags.NonPublic)!;

    private static readonly MethodInfo InvokeTaskOfTMethod =
        typeof(RemoteApiProxy<TService>).GetMethod(nameof(InvokeTaskOfTAsync), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!;

    private readonly RemoteApiMethodDescriptorCache _descriptorCache;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly RemoteApiProxyContextAccessor _contextAccessor;

    public RemoteApiProxy(RemoteApiMethodDescriptorCache descriptorCache, IHttpClientFactory httpClientFactory, RemoteApiProxyContextAccessor contextAccessor)
    {
        _descriptorCache = descriptorCache;
        _httpClientFactory = httpClientFactory;
        _contextAccessor = contextAccessor;
    }

    public void Intercept(Castle.DynamicProxy.IInvocation invocation)
    {
        // Object members never reach the network.
        if (EvaluateMethod(invocation))
        {
            return;
        }

        var method = invocation.Method;
        var args = invocation.Arguments ?? Array.Empty<object?>();
        var isTask = method.ReturnType == typeof(Task);

        if (method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var resultType = method.ReturnType.GenericTypeArguments[0];
            // T is only known at run time, so the generic helper is closed over it by reflection;
            // this returns a real Task<T> that the proxy can hand back as the method's declared
            // return type.
            invocation.ReturnValue = InvokeTaskOfTMethod.MakeGenericMethod(resultType).Invoke(this, [method, args]);
        }
        else if (isTask)
        {
            invocation.ReturnValue = InvokeTask(method, args);
        }
        else
        {
            // Synchronous and void methods block on the request; for void, InvokeAsync returns
            // null once the response has arrived.
            invocation.ReturnValue = InvokeAsync(method, args, method.ReturnType).GetAwaiter().GetResult();
        }
    }

    private bool EvaluateMethod(Castle.DynamicProxy.IInvocation invocation)
    {
        // Only members declared on object are handled here; interface methods fall through to the
        // HTTP path.
        if (invocation.Method.DeclaringType != typeof(object))
        {
            return false;
        }

        var name = invocation.Method.Name;
        object? value = null;
        if (name == "Equals")
        {
            // Equality is reference identity with the proxy itself, so two proxies of the same
            // service are never equal.
            value = ReferenceEquals(invocation.Proxy, invocation.Arguments.FirstOrDefault());
        }
        else if (name == "ToString")
        {
            value = "RemoteApiProxy<" + typeof(TService).FullName + ">";
        }
        else if (name == "GetHashCode")
        {
            // Every proxy for the same TService has the same hash code; any other object member
            // gets a null return value.
            value = typeof(TService).GetHashCode();
        }

        invocation.ReturnValue = value;

        return true;
    }

    private Task InvokeTask(MethodInfo method, object?[] args)
    {
        return InvokeTaskAsync(method, args);
    }

    private async Task InvokeTaskAsync(MethodInfo method, object?[] args)
    {
        // The response is only disposed, so a Task method completes once a success status arrives
        // and fails with SendAsync's exception otherwise.
        using var response = await SendAsync(method, args);
    }

    private async Task<T> InvokeTaskOfTAsync<T>(MethodInfo method, object?[] args)
    {
        var result = await InvokeAsync(method, args, typeof(T));

        // When the result is not a T, for example null from an empty body, default(T) is returned
        // instead of a cast exception.
        return result is T value ? value : default!;
    }

    private async Task<object?> InvokeAsync(MethodInfo method, object?[] args, Type resultType)
    {
        using var response = await SendAsync(method, args);

        if (resultType == typeof(void))
        {
            return null;
        }

        var contentType = RemoteApiValueConverter.UnwrapType(resultType);
        // Strings are checked before the length test, so an empty body yields "" rather than null.
        if (contentType == typeof(string))
        {
            return await response.Content.ReadAsStringAsync();
        }

        if (contentType.IsGenericType && contentType.GetGenericTypeDefinition() == typeof(Microsoft.AspNetCore.Mvc.ApiActionResult<>))
        {
            var read = ReadActionResultMethod.MakeGenericMethod(contentType.GenericTypeArguments[0]);
            // The whole body is read as text so that ReadActionResultAsync can tell an outcome
            // object from plain data.
            return await (Task<object?>)read.Invoke(null, [await response.Content.ReadAsStringAsync()])!;
        }

        // Only an explicit zero length counts as empty; an unknown length still goes to the
        // deserializer.
        if (response.Content.Headers.ContentLength == 0)
        {
            return null;
        }

        await using var stream = await response.Content.ReadAsStreamAsync();
        return await JsonSerializer.DeserializeAsync(stream, contentType, SerializerOptions);
    }

    /// <summary>
    /// An action's ApiActionResult from its answer: the action's outcome (its status code and message) when it did not
    /// succeed, else its data.
    /// </summary>
    private static Task<object?> ReadActionResultAsync<T>(string text)
    {
        // An empty or whitespace body is parsed as JSON null, so Data becomes default(T).
        using var json = JsonDocument.Parse(string.IsNullOrWhiteSpace(text) ? "null" : text);
        var root = json.RootElement;
        var values = new Microsoft.AspNetCore.Mvc.ApiActionResultValues<T>();
        // An object is treated as an outcome only if it has "actionStatusCode"; its value must be
        // a JSON number or GetInt32 throws.
        if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("actionStatusCode", out var code))
        {
            values.ActionStatusCode = code.GetInt32();
            values.ActionMessage = root.TryGetProperty("message", out var message) ? message.GetString() : null;
        }
        else
        {
            values.Data = root.Deserialize<T>(SerializerOptions)!;
        }

        return Task.FromResult<object?>(new Microsoft.AspNetCore.Mvc.ApiActionResult<T>(values));
    }

    private async Task<HttpResponseMessage> SendAsync(MethodInfo method, object?[] args)
    {
        var descriptor = _descriptorCache.GetOrAdd(typeof(TService), method);
        if (!descriptor.IsSupported)
        {
            throw new NotSupportedException(descriptor.Error);
        }

        var context = _contextAccessor.Current;
        if (context == null)
        {
            // The context supplies the base address, so a call made with no active context fails
            // here before any request is built.
            throw new InvalidOperationException("Remote API proxy '" + typeof(TService).FullName + "' requires an active RemoteApiProxyContext.");
        }

        var requestUri = BuildUri(context.BaseAddress, descriptor, args);
        using var request = new HttpRequestMessage(RemoteApiHttpMethods.ToHttpMethod(descriptor.HttpMethod), requestUri);

        AppendBody(request, descriptor, args);

        var client = _httpClientFactory.CreateClient();
        // ResponseHeadersRead leaves the body unread so InvokeAsync can stream it; the caller owns
        // and disposes the returned response.
        var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

        if (!response.IsSuccessStatusCode)
        {
            // The error body is read before disposal and put in the exception message together
            // with the method, URI and status code.
            var message = await response.Content.ReadAsStringAsync();
            response.Dispose();
            throw new HttpRequestException($"Remote API request '{descriptor.HttpMethod} {requestUri}' failed with {(int)response.StatusCode}: {message}");
        }

        return response;
    }

    private static Uri BuildUri(Uri baseAddress, RemoteApiMethodDescriptor descriptor, object?[] args)
    {
        var routeValues = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var queryBuilder = new Microsoft.AspNetCore.Http.Extensions.QueryBuilder();

        for (var i = 0; i < descriptor.Parameters.Count; i++)
        {
            var parameter = descriptor.Parameters[i];
            // Arguments are matched to descriptor parameters by position, so Parameters must be in
            // the method's parameter order.
            var value = args[i];

            switch (parameter.Location)
            {
                case RemoteApiParameterLocation.Route:
                    if (value == null)
                    {
                        // A null route value would leave an empty path segment, so it is rejected.
                        throw new InvalidOperationException("Route parameter '" + parameter.Name + "' cannot be null.");
                    }
                    routeValues[parameter.Name] = RemoteApiValueConverter.ToInvariantString(value);
                    break;

                case RemoteApiParameterLocation.Query:
                    // Passing true makes a complex argument's properties prefixed with the
                    // parameter name, e.g. filter.Page=2.
                    AddQueryValue(queryBuilder, parameter.Name, value, parameter.ParameterInfo.ParameterType, true);
                    break;
            }
        }

        var path = ReplaceRouteParameters(descriptor.RouteTemplate, routeValues);
        var builder = new UriBuilder(new Uri(baseAddress, path));
        var queryString = queryBuilder.ToQueryString();
        // QueryBuilder's output starts with '?', which is removed before it is assigned to
        // UriBuilder.Query.
        builder.Query = string.IsNullOrEmpty(queryString.Value) ? string.Empty : queryString.Value.TrimStart('?');

        return builder.Uri;
    }

    private static string ReplaceRouteParameters(string route, IReadOnlyDictionary<string, string> routeValues)
    {
        return System.Text.RegularExpressions.Regex.Replace(route, @"\{([^}]+)\}", m =>
        {
            // Constraints, optional markers, defaults and catch-all stars are stripped, so
            // "{id:int}" and "{*path}" look up "id" and "path".
            var name = m.Groups[1].Value.Split(new[] { ':', '?', '=' }, StringSplitOptions.RemoveEmptyEntries)[0].TrimStart('*');
            if (!routeValues.TryGetValue(name, out var value))
            {
                // A placeholder with no value is left in the path unchanged.
                return m.Value;
            }

            // Values are fully escaped, so "a/b" becomes "a%2Fb" and stays one segment.
            return Uri.EscapeDataString(value);
        });
    }

    private static void AppendBody(HttpRequestMessage request, RemoteApiMethodDescriptor descriptor, object?[] args)
    {
        // SingleOrDefault throws if the descriptor has more than one body parameter.
        var body = descriptor.Parameters
            .Select((parameter, index) => new { Parameter = parameter, Index = index })
            .SingleOrDefault(item => item.Parameter.Location == RemoteApiParameterLocation.Body);

        if (body == null)
        {
            return;
        }

        var value = args[body.Index];
        // A null argument is still sent as the JSON literal null, with a JSON content type.
        request.Content = value != null
            ? JsonContent.Create(value, body.Parameter.ParameterInfo.ParameterType, options: SerializerOptions)
            : new StringContent("null", Encoding.UTF8, "application/json");
    }

    private static void AddQueryValue(Microsoft.AspNetCore.Http.Extensions.QueryBuilder queryBuilder, string name, object? value, Type type, bool byRef)
    {
        if (value == null)
        {
            return;
        }

        type = Nullable.GetUnderlyingType(type) ?? type;

        // Strings, primitives, decimals, DateTime, enums, Guid, DateTimeOffset and TimeSpan are
        // written as one name=value pair.
        if (type == typeof(string) || Type.GetTypeCode(type) != TypeCode.Object || type.IsEnum
            || type == typeof(Guid) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan))
        {
            queryBuilder.Add(name, RemoteApiValueConverter.ToInvariantString(value));
            return;
        }

        if (value is System.Collections.IEnumerable enumerable && value is not string)
        {
            // Each non-null item is added under the same name, so ids [1, 2] gives ids=1&ids=2.
            foreach (var item in enumerable.Cast<object?>())
            {
                if (item == null)
                    continue;

                AddQueryValue(queryBuilder, name, item, item.GetType(), false);
            }

            return;
        }

        foreach (var property in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Where(p => p.CanRead))
        {
            var propertyValue = property.GetValue(value);
            // Only properties of the top-level argument are prefixed; nested values and collection
            // items use bare property names.
            var propertyName = byRef ? name + "." + property.Name : property.Name;
            AddQueryValue(queryBuilder, propertyName, propertyValue, property.PropertyType, false);
        }
    }
}

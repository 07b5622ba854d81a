/*
 * Resolves the MVC action that implements a remote API contract method and derives the request
 * shape a proxy needs: the route template, the HTTP verb, and where each argument is sent. Resolve
 * asks the contract registry for the implementing controller and maps the contract method onto a
 * controller method. It then filters the published action descriptors down to that method, merges
 * their route and verb information, classifies every parameter, and records whether the action can
 * be proxied and, if not, why. Public static helpers unwrap Task return types, map result
 * interfaces to concrete types, and format scalar values as invariant strings.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Priravio.Collections.Pagination;

namespace Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

/// <summary>Builds action-level request metadata from discovered MVC action descriptors.</summary>
internal class ProxyActionMetadataResolver : IProxyActionMetadataResolver
{
    /// <summary>
    /// Queried afresh on every Resolve call, because this class caches nothing.
    /// </summary>
    private readonly IActionDescriptorCollectionProvider actionDescriptorProvider;
    private readonly RemoteApiContractRegistry contractRegistry;
    /// <summary>
    /// Captures the text between braces in a route template, so "{id:int}" yields "id:int".
    /// GetRouteParameterNames then cuts the constraint, optional marker or default from that text.
    /// </summary>
    private static readonly Regex RouteParameterPattern = new("\\{([^}]+)\\}", RegexOptions.Compiled);

    /// <summary>Initializes a new action metadata resolver.</summary>
    /// <param name="actionDescriptorProvider">MVC action descriptor provider.</param>
    /// <param name="contractRegistry">Contract descriptor resolver.</param>
    public ProxyActionMetadataResolver(IActionDescriptorCollectionProvider actionDescriptorProvider, RemoteApiContractRegistry contractRegistry)
    {
        this.actionDescriptorProvider = actionDescriptorProvider;
        this.contractRegistry = contractRegistry;
    }

    /// <summary>Builds metadata for one remote contract method.</summary>
    /// <param name="contractType">Remote API contract type.</param>
    /// <param name="contractMethod">Contract method being proxied.</param>
    /// <returns>Metadata for the MVC action that implements the method.</returns>
    public ProxyActionMetadata Resolve(Type contractType, MethodInfo contractMethod)
    {
        var controllerType = contractRegistry.FindImplementationType(contractType) ?? throw new InvalidOperationException($"Remote API contract '{contractType.FullName}' was not registered.");
        var actionMethod = MapContractMethod(contractType, contractMethod, controllerType);
        // A single controller method can be published as several action descriptors, so every
        // matching one is collected and merged below.
        var actions = actionDescriptorProvider.ActionDescriptors.Items
            .OfType<ControllerActionDescriptor>()
            .Where(action => action.ControllerTypeInfo.AsType() == controllerType &&
                             action.MethodInfo == actionMethod)
            .ToArray();
        if (actions.Length == 0)
        {
            throw new InvalidOperationException($"Could not find published MVC action for '{controllerType.FullName}.{actionMethod.Name}'.");
        }
        // Templates are compared case-insensitively, so "api/items/{id}" and "API/items/{id}"
        // collapse to one template. Two genuinely different templates make SingleOrDefault throw.
        // If no descriptor has a non-blank template, the coalescing throw reports that there is no
        // attribute route.
        var routeTemplate = actions
            .Select(action => action.AttributeRouteInfo?.Template)
            .Where(template => !string.IsNullOrWhiteSpace(template))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .SingleOrDefault() ?? throw new InvalidOperationException($"Remote API '{controllerType.FullName}.{actionMethod.Name}' does not expose a stable attribute route.");
        // Collects the union of verbs from all matching descriptors, with case-insensitive
        // duplicates removed.
        var httpMethods = actions
            .SelectMany(GetHttpMethods)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
        // An action with no HTTP-method constraint is treated as POST.
        if (httpMethods.Length == 0)
        {
            httpMethods = ["POST"];
        }
        // Parameter descriptors are read from the first action only; every matched action shares
        // the same MethodInfo.
        var parameters = BuildParameters(actions[0], actionMethod, httpMethods, routeTemplate);
        var unsupportedReason = GetUnsupportedReason(actionMethod, parameters);
        return new ProxyActionMetadata
        {
            ContractMethod = contractMethod,
            ActionMethod = actionMethod,
            ControllerType = controllerType,
            RouteTemplate = routeTemplate.TrimStart('/'),
            HttpMethod = SelectHttpMethod(httpMethods, parameters),
            Parameters = parameters,
            IsSupported = unsupportedReason is null,
            UnsupportedReason = unsupportedReason,
        };
    }

    /// <summary>
    /// For an interface contract, the runtime interface map is used, which also resolves explicit
    /// implementations. Otherwise, or if the map has no entry, the fallback looks for an instance
    /// method with the same name and exact parameter types, public or not.
    /// </summary>
    private static MethodInfo MapContractMethod(Type contractType, MethodInfo contractMethod, Type implementationType)
    {
        var implementsContract = contractType.IsInterface && implementationType.GetInterfaces().Contains(contractType);
        if (implementsContract)
        {
            var interfaceMap = implementationType.GetInterfaceMap(contractType);
            // The index into InterfaceMethods lines up with the same index in TargetMethods.
            var index = Array.IndexOf(interfaceMap.InterfaceMethods, contractMethod);
            if (index >= 0)
            {
                return interfaceMap.TargetMethods[index];
            }
        }
        var parameterTypes = contractMethod.GetParameters()
            .Select(parameter => parameter.ParameterType)
            .ToArray();
        return implementationType.GetMethod(contractMethod.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameterTypes, null)
            ?? throw new InvalidOperationException($"Could not map contract method '{contractMethod.Name}' to '{implementationType.FullName}'.");
    }

    /// <summary>
    /// Produces one entry per action-method parameter, in declaration order. Each entry is paired
    /// with the MVC parameter descriptor whose ParameterInfo is the same object.
    /// </summary>
    private static IReadOnlyList<ProxyParameterMetadata> BuildParameters(ControllerActionDescriptor action, MethodInfo actionMethod, IReadOnlyCollection<string> httpMethods, string routeTemplate)
    {
        var routeParameterNames = GetRouteParameterNames(routeTemplate);
        return actionMethod.GetParameters()
            .Select(parameter =>
            {
                var descriptor = action.Parameters
                    .OfType<ControllerParameterDescriptor>()
                    .FirstOrDefault(candidate => ReferenceEquals(candidate.ParameterInfo, parameter));
                // Name precedence runs from the binder model name, to the descriptor name, to the
                // reflected parameter name. A parameter with a binder model name "q" is therefore
                // sent as "q" whatever its C# name is.
                var name = descriptor?.BindingInfo?.BinderModelName ?? descriptor?.Name ?? parameter.Name ?? throw new InvalidOperationException("Parameter name missing.");
                return new ProxyParameterMetadata
                {
                    Parameter = parameter,
                    Name = name,
                    Source = ResolveSource(descriptor, parameter, httpMethods, routeParameterNames, name),
                };
            })
            .ToArray();
    }

    /// <summary>
    /// An explicit Path, Query or Body binding source wins. Next, form-file sources and file or
    /// stream types are marked unsupported. Next, names that appear in the route go to the route.
    /// Then simple types and strings go to the query. Any remaining complex type goes to the body
    /// unless every verb is bodyless. For example, a filter object on a GET-only action goes to the
    /// query, but the same object on a GET and POST action goes to the body.
    /// </summary>
    private static ProxyParameterSource ResolveSource(ControllerParameterDescriptor? descriptor, ParameterInfo parameter, IReadOnlyCollection<string> httpMethods, ISet<string> routeParameterNames, string name)
    {
        var bindingSource = descriptor?.BindingInfo?.BindingSource;
        if (bindingSource == BindingSource.Path)
        {
            return ProxyParameterSource.Route;
        }
        if (bindingSource == BindingSource.Query)
        {
            return ProxyParameterSource.Query;
        }
        if (bindingSource == BindingSource.Body)
        {
            return ProxyParameterSource.Body;
        }
        if (bindingSource == BindingSource.FormFile || IsUnsupportedParameter(parameter))
        {
            return ProxyParameterSource.Unsupported;
        }
        // Matching is case-insensitive because the name set was built with OrdinalIgnoreCase.
        if (routeParameterNames.Contains(name))
        {
            return ProxyParameterSource.Route;
        }
        // Uses whatever TypeHelper.IsSimpleType accepts, with string added explicitly.
        if (TypeHelper.IsSimpleType(parameter.ParameterType, true, true) || parameter.ParameterType == typeof(string))
        {
            return ProxyParameterSource.Query;
        }
        return httpMethods.All(IsBodylessMethod) ? ProxyParameterSource.Query : ProxyParameterSource.Body;
    }

    /// <summary>
    /// A single verb is returned as declared. With several verbs and a body parameter, the first of
    /// POST, PUT and PATCH that is present wins. Otherwise the fixed preference list decides, and
    /// failing that the first declared verb. For example, ["GET","POST"] gives POST when there is a
    /// body parameter and GET when there is not. Verbs chosen from the lists are returned in their
    /// upper-case spelling.
    /// </summary>
    private static string SelectHttpMethod(IReadOnlyCollection<string> httpMethods, IReadOnlyCollection<ProxyParameterMetadata> parameters)
    {
        if (httpMethods.Count == 1)
        {
            return httpMethods.Single();
        }
        if (parameters.Any(parameter => parameter.Source == ProxyParameterSource.Body))
        {
            var bodyMethods = new[]
            {
                "POST",
                "PUT",
                "PATCH",
            };
            foreach (var method in bodyMethods)
            {
                if (httpMethods.Contains(method, StringComparer.OrdinalIgnoreCase))
                {
                    return method;
                }
            }
        }
        var preferredMethods = new[]
        {
            "GET",
            "POST",
            "PUT",
            "PATCH",
            "DELETE",
            "HEAD",
            "OPTIONS",
            "TRACE",
        };
        foreach (var method in preferredMethods)
        {
            if (httpMethods.Contains(method, StringComparer.OrdinalIgnoreCase))
            {
                return method;
            }
        }
        return httpMethods.First();
    }

    /// <summary>
    /// Gathers verbs from every HttpMethodActionConstraint. A null constraint list yields an empty
    /// sequence rather than null.
    /// </summary>
    private static IEnumerable<string> GetHttpMethods(ControllerActionDescriptor action) => action.ActionConstraints?
                .OfType<HttpMethodActionConstraint>()
                .SelectMany(constraint => constraint.HttpMethods) ??
            Array.Empty<string>();

    /// <summary>
    /// The checks run in order and the first failing one supplies the reason. A null result means
    /// the action is supported.
    /// </summary>
    private static string? GetUnsupportedReason(MethodInfo actionMethod, IReadOnlyCollection<ProxyParameterMetadata> parameters)
    {
        if (parameters.Any(parameter => parameter.Source == ProxyParameterSource.Unsupported))
        {
            return "Form file and remote stream parameters are not supported by IProxy<T>.";
        }
        // Zero or one body parameter passes; two or more are rejected.
        if (parameters.Count(parameter => parameter.Source == ProxyParameterSource.Body) > 1)
        {
            return "Only APIs with zero or one body parameter are supported by IProxy<T>.";
        }
        var returnType = UnwrapTaskType(actionMethod.ReturnType);
        // A plain IActionResult is rejected unless it also implements IApiActionResult. Any type
        // deriving from ActionResult is rejected regardless.
        if ((typeof(IActionResult).IsAssignableFrom(returnType) && !typeof(IApiActionResult).IsAssignableFrom(returnType)) || typeof(ActionResult).IsAssignableFrom(returnType))
        {
            return "IActionResult and ActionResult return types are not supported by IProxy<T>.";
        }
        if (typeof(IRemoteStreamContent).IsAssignableFrom(returnType))
        {
            return "Remote stream return types are not supported by IProxy<T>.";
        }
        return null;
    }

    /// <summary>Unwraps <see cref="Task" /> return types.</summary>
    /// <param name="type">Method return type.</param>
    /// <returns>Payload type returned by the action.</returns>
    public static Type UnwrapTaskType(Type type)
    {
        // Both void and Task map to void, and Task<T> maps to T. Every other type, ValueTask
        // included, is returned unchanged.
        if (type == typeof(void) || type == typeof(Task))
        {
            return typeof(void);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            return type.GenericTypeArguments[0];
        }
        return type;
    }

    /// <summary>Maps declarative result interfaces to the concrete types returned by remote actions.</summary>
    /// <param name="type">Action payload type.</param>
    /// <returns>Remote runtime result type.</returns>
    public static Type UnwrapResultType(Type type)
    {
        // Non-interface types pass through unchanged. IPaginatedResult<T> becomes
        // PaginatedResult<T>, and the five listed collection interfaces become arrays, so
        // IReadOnlyList<Order> becomes Order[]. Any other interface throws NotSupportedException,
        // including non-generic ones.
        if (!type.IsInterface)
        {
            return type;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IPaginatedResult<>))
        {
            return typeof(PaginatedResult<>).MakeGenericType(type.GenericTypeArguments[0]);
        }
        if (type.IsGenericType)
        {
            var definition = type.GetGenericTypeDefinition();
            // Only these exact generic definitions count as collections; interfaces derived from
            // them do not.
            var isCollection = definition == typeof(IEnumerable<>) ||
                               definition == typeof(IReadOnlyCollection<>) ||
                               definition == typeof(IReadOnlyList<>) ||
                               definition == typeof(ICollection<>) ||
                               definition == typeof(IList<>);
            if (isCollection)
            {
                return type.GenericTypeArguments[0].MakeArrayType();
            }
        }
        throw new NotSupportedException("Remote API return type '" + type.FullName + "' is not supported by IProxy<T>.");
    }

    /// <summary>Converts scalar values to invariant route or query string values.</summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Invariant string representation.</returns>
    public static string FormatValue(object? value) => value switch
    {
        null => string.Empty,
        bool flag => flag ? "true" : "false",
        DateTime dateTime => dateTime.ToString("O", System.Globalization.CultureInfo.InvariantCulture),
        DateTimeOffset dateTimeOffset => dateTimeOffset.ToString("O", System.Globalization.CultureInfo.InvariantCulture),
        IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => value.ToString() ?? string.Empty,
    };

    /// <summary>
    /// Used only for parameter classification. OPTIONS, PATCH and any unlisted verb count as able
    /// to carry a body.
    /// </summary>
    private static bool IsBodylessMethod(string method) =>
        method.Equals("GET", StringComparison.OrdinalIgnoreCase) ||
        method.Equals("DELETE", StringComparison.OrdinalIgnoreCase) ||
        method.Equals("HEAD", StringComparison.OrdinalIgnoreCase) ||
        method.Equals("TRACE", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Matches IFormFile and IRemoteStreamContent as well as any type that implements either one.
    /// </summary>
    private static bool IsUnsupportedParameter(ParameterInfo parameter) => parameter.ParameterType switch
    {
        var type when typeof(IFormFile).IsAssignableFrom(type) => true,
        var type when typeof(IRemoteStreamContent).IsAssignableFrom(type) => true,
        _ => false,
    };

    /// <summary>
    /// Each name is cut at the first ':', '?' or '=' and leading '*' characters are trimmed. For
    /// example, "api/{id:int}/{page?}/{sort=name}/{**path}" yields id, page, sort and path. The set
    /// ignores case, so lookups against parameter names do too.
    /// </summary>
    private static HashSet<string> GetRouteParameterNames(string routeTemplate) => RouteParameterPattern.Matches(routeTemplate)
        .Select(match => match.Groups[1].Value.Split(new[] { ':', '?', '=' }, StringSplitOptions.RemoveEmptyEntries)[0]
            .TrimStart('*'))
        .ToHashSet(StringComparer.OrdinalIgnoreCase);
}

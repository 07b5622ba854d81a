using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Options;
using Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

namespace Priravio.AspNetCore.Mvc.Conventions.ApplicationModels;

/// <summary>
/// Publishes one action of an app service:
/// <list type="bullet">
/// <item>route <c>api/app/&lt;service&gt;/&lt;action&gt;</c>: the service is the <see cref="RemoteServiceAttribute"/>
/// name, else the controller name less its suffix (<c>AppService</c>…) in kebab case; the action is its name less
/// <c>Async</c> and less the prefix its verb was taken from, in kebab case; simple parameters named <c>id</c> or
/// <c>…Id</c> follow as route parameters (<c>/{fileId}</c>);</item>
/// <item>verb: the verb attributes of the method, else the verb of the name's prefix
/// (<see cref="RemoteServiceActionVisitorOptions"/>), else POST;</item>
/// <item>parameters: route parameters from the path; simple values and lists of them from the query; one complex
/// parameter from the body when every verb carries a body; other complex parameters from the query; files and
/// parameters with a binding source of their own as they are. Listed parameter names are the names bound.</item>
/// </list>
/// Routes and verbs the method sets itself, and the routes of a controller with its own route, are kept.
/// </summary>
internal class RemoteServiceActionVisitor
{
    private static readonly Regex WordBoundary = new("(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", RegexOptions.Compiled);
    private static readonly string[] BodylessMethods = ["GET", "DELETE", "HEAD", "TRACE", "OPTIONS"];

    private readonly IOptions<RemoteServiceActionVisitorOptions> options;

    public RemoteServiceActionVisitor(IOptions<RemoteServiceActionVisitorOptions> options)
    {
        this.options = options;
    }

    public ServiceActionDescriptor Visit(ServiceControllerInfo controller, ActionModel action, ServiceActionDescriptor? listed)
    {
        var method = action.ActionMethod;
        var actionName = listed?.ActionName ?? action.ActionName;
        action.ActionName = actionName;

        var name = actionName.EndsWith("Async", StringComparison.Ordinal) && actionName.Length > 5 ? actionName[..^5] : actionName;
        var declaredMethods = action.Selectors
            .SelectMany(selector => selector.ActionConstraints.OfType<HttpMethodActionConstraint>())
            .SelectMany(constraint => constraint.HttpMethods)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
        var (prefixMethod, prefix) = FindPrefix(name);
        var httpMethods = declaredMethods.Length > 0 ? declaredMethods : [prefixMethod ?? options.Value.DefaultHttpMethod];
        if (prefix != null && httpMethods.Contains(prefixMethod, StringComparer.OrdinalIgnoreCase))
        {
            name = name[prefix.Length..];
        }

        var parameters = BindParameters(action, listed, httpMethods);
        var template = BuildTemplate(controller, name, parameters);
        var ownRoute = controller.ControllerModel.Selectors.Any(selector => selector.AttributeRouteModel != null);
        foreach (var selector in action.Selectors)
        {
            if (selector.AttributeRouteModel == null && !ownRoute)
            {
                selector.AttributeRouteModel = new AttributeRouteModel { Template = template };
            }

            if (!selector.ActionConstraints.OfType<HttpMethodActionConstraint>().Any())
            {
                selector.ActionConstraints.Add(new HttpMethodActionConstraint(httpMethods));
                selector.EndpointMetadata.Add(new HttpMethodMetadata(httpMethods));
            }
        }

        return new ServiceActionDescriptor
        {
            Method = listed?.Method ?? method,
            ImplementationMethod = method,
            ServiceType = listed?.ServiceType ?? controller.ControllerType,
            HttpMethod = httpMethods[0],
            RouteTemplate = action.Selectors.Select(selector => selector.AttributeRouteModel?.Template).FirstOrDefault(t => t != null) ?? template,
            Parameters = parameters,
            IsEnabled = method.DeclaringType != typeof(ApplicationServiceBase),
            ActionName = actionName
        };
    }

    private (string? HttpMethod, string? Prefix) FindPrefix(string name)
    {
        foreach (var (httpMethod, prefixes) in options.Value.HttpMethodPrefixes)
        {
            foreach (var prefix in prefixes)
            {
                if (name.StartsWith(prefix, StringComparison.Ordinal) && (name.Length == prefix.Length || !char.IsLower(name[prefix.Length])))
                {
                    return (httpMethod, prefix);
                }
            }
        }

        return (null, null);
    }

    private static ServiceActionParameter[] BindParameters(ActionModel action, ServiceActionDescriptor? listed, string[] httpMethods)
    {
        var bodyAllowed = httpMethods.All(httpMethod => !BodylessMethods.Contains(httpMethod, StringComparer.OrdinalIgnoreCase));
        var bodyTaken = action.Parameters.Any(parameter => parameter.BindingInfo?.BindingSource == BindingSource.Body);
        var result = new ServiceActionParameter[action.Parameters.Count];
        for (var i = 0; i < action.Parameters.Count; i++)
        {
            var parameter = action.Parameters[i];
            var name = listed?.Parameters[i].Name ?? parameter.ParameterName;
            var type = parameter.ParameterType;
            var source = parameter.BindingInfo?.BindingSource;
            if (source == null && !IsFile(type) && type != typeof(CancellationToken))
            {
                if (IsSimple(type) && (name == "id" || name.EndsWith("Id", StringComparison.Ordinal)))
                {
                    source = BindingSource.Path;
                }
                else if (IsSimple(type) || (TypeHelper.IsEnumerable(type, out var itemType, false) && IsSimple(itemType)))
                {
                    source = BindingSource.Query;
                }
                else if (bodyAllowed && !bodyTaken && !type.IsInterface && !type.IsAbstract)
                {
                    source = BindingSource.Body;
                    bodyTaken = true;
                }
                else
                {
                    source = BindingSource.Query;
                }

                parameter.BindingInfo ??= new BindingInfo();
                parameter.BindingInfo.BindingSource = source;
            }

            if (name != parameter.ParameterName && parameter.BindingInfo?.BinderModelName == null)
            {
                parameter.BindingInfo ??= new BindingInfo();
                parameter.BindingInfo.BinderModelName = name;
            }

            result[i] = new ServiceActionParameter
            {
                Parameter = parameter.ParameterInfo,
                Name = name,
                Source = source == BindingSource.Path ? ProxyParameterSource.Route
                    : source == BindingSource.Query ? ProxyParameterSource.Query
                    : source == BindingSource.Body ? ProxyParameterSource.Body
                    : ProxyParameterSource.Unsupported
            };
        }

        return result;
    }

    private string BuildTemplate(ServiceControllerInfo controller, string actionSegment, IEnumerable<ServiceActionParameter> parameters)
    {
        var service = controller.RemoteServiceAttribute?.Name ?? ToKebabCase(RemoveSuffix(controller.ControllerModel.ControllerName, controller.Setting.ServiceNameSuffixes));
        var segments = new List<string> { controller.Setting.RoutePrefix, controller.RootPath, service };
        if (actionSegment.Length > 0)
        {
            segments.Add(ToKebabCase(actionSegment));
        }

        segments.AddRange(parameters.Where(parameter => parameter.Source == ProxyParameterSource.Route).Select(parameter => "{" + parameter.Name + "}"));
        return string.Join("/", segments.Where(segment => !string.IsNullOrEmpty(segment)));
    }

    private static string RemoveSuffix(string name, IEnumerable<string> suffixes)
    {
        var suffix = suffixes.FirstOrDefault(candidate => name.Length > candidate.Length && name.EndsWith(candidate, StringComparison.Ordinal));
        return suffix == null ? name : name[..^suffix.Length];
    }

    private static string ToKebabCase(string name) => WordBoundary.Replace(name, "-").ToLowerInvariant();

    private static bool IsSimple(Type type) => TypeHelper.IsSimpleType(type, true, true);

    private static bool IsFile(Type type)
    {
        var fileType = TypeHelper.IsEnumerable(type, out var itemType, false) && itemType != typeof(object) ? itemType : type;
        return typeof(IFormFile).IsAssignableFrom(fileType) || typeof(IFormFileCollection).IsAssignableFrom(fileType)
            || typeof(IRemoteStreamContent).IsAssignableFrom(fileType);
    }
}

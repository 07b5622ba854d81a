using System.Linq.Expressions;
using System.Reflection;

namespace Priravio.ServiceConvention.Infrastructure;

/// <summary>
/// A service described for the service convention: its name and the actions listed for it.
/// </summary>
internal abstract class ServiceConventionDescriptor
{
    private readonly List<ServiceActionDescriptor> actions = new();

    protected ServiceConventionDescriptor(Type serviceType, string serviceName)
    {
        ServiceType = serviceType;
        ServiceName = serviceName;
    }

    /// <summary>The described type: the service class, or a contract interface it implements.</summary>
    public Type ServiceType { get; }

    /// <summary>The name of the service's controller.</summary>
    public string ServiceName { get; }

    public IReadOnlyList<ServiceActionDescriptor> Actions => actions;

    /// <summary>
    /// Lists the method called in <paramref name="action"/> as the action <paramref name="actionName"/>, its
    /// parameters bound by <paramref name="parameterNames"/> (in order; the method's own names when none are given).
    /// </summary>
    protected void AddAction(LambdaExpression action, string actionName, string[]? parameterNames)
    {
        var method = (action.Body as MethodCallExpression)?.Method
            ?? throw new ArgumentException($"The action '{actionName}' of '{ServiceName}' must be a call of one of its methods.", nameof(action));
        var parameters = method.GetParameters();
        if (parameterNames != null && parameterNames.Length != parameters.Length)
        {
            throw new ArgumentException($"The action '{actionName}' of '{ServiceName}' has {parameters.Length} parameters, {parameterNames.Length} names were given.", nameof(parameterNames));
        }

        actions.Add(new ServiceActionDescriptor
        {
            Method = method,
            ServiceType = ServiceType,
            ActionName = actionName,
            IsEnabled = true,
            Parameters = parameters.Select((parameter, index) => new ServiceActionParameter
            {
                Parameter = parameter,
                Name = parameterNames?[index] ?? parameter.Name
            }).ToArray()
        });
    }

    /// <summary>The listed action of <paramref name="method"/> (a method of the described type).</summary>
    public ServiceActionDescriptor? FindAction(MethodInfo method) => actions.FirstOrDefault(action => action.Method == method);
}

using System.Reflection;

sealed class ServiceActionParameter
{
    public ParameterInfo Parameter { get; init; }

    public string Name { get; init; }

    public gh_eval_ahn Source { get; init; }

    public ServiceActionParameter() { }
}

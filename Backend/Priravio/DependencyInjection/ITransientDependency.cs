namespace Priravio.DependencyInjection;

/// <summary>
/// Marks a component made anew each time it is asked for.
/// </summary>
internal interface ITransientDependency
{
}

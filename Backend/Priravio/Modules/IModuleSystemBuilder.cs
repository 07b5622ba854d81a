namespace Priravio.Modules;

/// <summary>
///     Lets the program add modules to the graph that its root module's dependencies give.
/// </summary>
public interface IModuleSystemBuilder
{
    IModuleSystemBuilder AddModule(Type moduleType);
}

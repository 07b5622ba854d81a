namespace Priravio.Modules;

/// <summary>
///     A module of the program: it registers its services, then initializes them and its part of the HTTP pipeline.
/// </summary>
public interface IModule
{
}

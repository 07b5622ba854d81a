namespace Priravio.Core;

/// <summary>
/// The program's object container; StartupModule sets the one resolved at the start as the program's (<see cref="Singleton"/>).
/// </summary>
internal class ObjectContainer : IObjectContainer
{
    public static IObjectContainer? Singleton { get; private set; }

    public static void SetSingleton(IObjectContainer container) => Singleton = container;
}

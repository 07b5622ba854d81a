namespace Priravio.Core;

/// <summary>
/// The program's object container, which StartupModule resolves at the start and keeps (ObjectContainer.SetSingleton).
/// </summary>
internal interface IObjectContainer
{
}

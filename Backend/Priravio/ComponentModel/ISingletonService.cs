namespace Priravio.ComponentModel;

/// <summary>A service of which the container holds one instance.</summary>
internal interface ISingletonService
{
}

using System.Collections.Immutable;

namespace Priravio.Extensions;

/// <summary>
/// An extension found by the <see cref="ExtensionManager" />: its type, the directory of its assembly and the extensions it
/// depends on.
/// </summary>
internal class ExtensionDescriptor
{
    private readonly List<ExtensionDescriptor> _dependencies;

    public Type Type { get; }

    public bool IsJustSomeBucket { get; }

    public IReadOnlyList<ExtensionDescriptor> Dependencies => _dependencies.ToImmutableList();

    public ExtensionDescriptor(Type type, bool isJustSomeBucket)
    {
        Type = type;
        IsJustSomeBucket = isJustSomeBucket;
        _dependencies = new List<ExtensionDescriptor>();
    }

    public Type GetExtensionType() => Type;

    public string GetDirectory() => Path.GetDirectoryName(Type.Assembly.Location)!;

    public void AddDependency(ExtensionDescriptor descriptor)
    {
        if (!_dependencies.Contains(descriptor))
        {
            _dependencies.Add(descriptor);
        }
    }

    public override string ToString()
    {
        return "[ExtensionDescriptor " + Type.FullName + "]";
    }
}

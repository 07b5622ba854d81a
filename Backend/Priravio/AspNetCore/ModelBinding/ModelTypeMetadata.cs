/*
 * Builds, per model type, the list of public instance properties that have a set accessor and
 * carry BindablePropertyAttribute, pairing each PropertyInfo with its attribute instance. Create
 * is the only place that inspects the type, and HasProperties lets callers tell when nothing was
 * found.
 */
using System.Reflection;

namespace Priravio.AspNetCore.ModelBinding;

/// <summary>
/// Describes the writable public properties of a model type that carry a <see cref="BindablePropertyAttribute"/>.
/// </summary>
internal sealed class ModelTypeMetadata
{
    public ModelTypeMetadata(Type modelType, ModelPropertyMetadata[] properties)
    {
        ModelType = modelType;
        Properties = properties;
    }

    public Type ModelType { get; }

    public ModelPropertyMetadata[] Properties { get; }

    public bool HasProperties => Properties.Length != 0;

    public static ModelTypeMetadata Create(Type modelType)
    {
        // Strings, primitives and enums are treated as leaf values: they get an empty property
        // list without any reflection, so HasProperties is false for them.
        if (modelType == typeof(string) || modelType.IsPrimitive || modelType.IsEnum)
        {
            return new ModelTypeMetadata(modelType, Array.Empty<ModelPropertyMetadata>());
        }

        var candidates = modelType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        // The list is allocated only when the first matching property turns up, so types with none
        // fall back to the shared empty array below.
        List<ModelPropertyMetadata>? properties = null;

        foreach (var property in candidates)
        {
            if (!property.CanWrite) continue;

            var attribute = property.GetCustomAttribute<BindablePropertyAttribute>();

            if (attribute is null) continue;

            (properties ??= new()).Add(new ModelPropertyMetadata(property, attribute));
        }

        return new ModelTypeMetadata(modelType, properties?.ToArray() ?? Array.Empty<ModelPropertyMetadata>());
    }
}

/// <summary>
/// A property together with its <see cref="BindablePropertyAttribute"/>.
/// </summary>
internal readonly struct ModelPropertyMetadata
{
    public ModelPropertyMetadata(PropertyInfo property, BindablePropertyAttribute attribute)
    {
        Property = property;
        Attribute = attribute;
    }

    public PropertyInfo Property { get; }

    public BindablePropertyAttribute Attribute { get; }
}

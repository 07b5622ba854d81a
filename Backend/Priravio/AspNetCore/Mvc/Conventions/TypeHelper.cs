namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The type questions the conventions ask, answered by <see cref="HttpClientBoundaryMethodGenerator"/>.
/// </summary>
internal static class TypeHelper
{
    /// <summary>A primitive, string, decimal, date, time span or Guid; optionally their nullables and enums.</summary>
    public static bool IsSimpleType(Type type, bool includeNullables, bool includeEnums)
        => HttpClientBoundaryMethodGenerator.IsPrimitiveIntegralOrDateTimeTypeOrString(type, includeNullables, includeEnums);

    public static bool IsDictionary(Type type, out Type keyType, out Type valueType)
        => HttpClientBoundaryMethodGenerator.IsDictionary(type, out keyType, out valueType);

    public static bool IsEnumerable(Type type, out Type itemType, bool includeSimpleTypes = true)
        => HttpClientBoundaryMethodGenerator.IsEnumerable(type, out itemType, includeSimpleTypes);

    /// <summary>The full name, generic arguments and nullables written out (<c>System.Int32?</c>).</summary>
    public static string GetFullName(Type type) => HttpClientBoundaryMethodGenerator.GetTypeName(type);

    /// <summary>The name a client sees (<c>number</c>, <c>string</c>, <c>boolean</c>, or the full name).</summary>
    public static string GetSimpleName(Type type) => HttpClientBoundaryMethodGenerator.GetTypeBuildName(type);
}

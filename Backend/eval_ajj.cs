/*
 * Builds C#-style display names for reflected types, such as
 * "System.Collections.Generic.List<int>" or "int[][,]". Both GetTypeName overloads fill a
 * StringBuilder through AppendTypeName, which hands arrays and generic types to their own helpers.
 * Those helpers call back into AppendTypeName for element types and type arguments, so nested and
 * composed types are named recursively. One NameOptions value carries the formatting switches
 * through every call.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static class eval_ajj {
    /// <summary>
    /// Reflection separates nested types with '+' in FullName, so any other delimiter means
    /// rewriting that character.
    /// </summary>
    const char DefaultNestedDelimiter = '+';
    /// <summary>
    /// Maps core types to their C# keywords; it is checked only after the array and generic tests,
    /// so int[] and List&lt;int&gt; reach it through their element and argument types.
    /// </summary>
    static readonly Dictionary<Type, string> BuiltInTypeNames = new Dictionary<Type, string>() {
    { typeof( void ), "void" },
    { typeof( bool ), "bool" },
    { typeof( byte ), "byte" },
    { typeof( char ), "char" },
    { typeof( decimal ), "decimal" },
    { typeof( double ), "double" },
    { typeof( float ), "float" },
    { typeof( int ), "int" },
    { typeof( long ), "long" },
    { typeof( object ), "object" },
    { typeof( sbyte ), "sbyte" },
    { typeof( short ), "short" },
    { typeof( string ), "string" },
    { typeof( uint ), "uint" },
    { typeof( ulong ), "ulong" },
    { typeof( ushort ), "ushort" },
};
    /// <summary>
    /// Returns null for a null value; otherwise names the runtime type, omitting generic parameter
    /// names and keeping '+' between nested types.
    /// </summary>
    public static string GetTypeName(object value, bool fullName = true) {
        if (value != null) {

            return GetTypeName(value.GetType(), fullName, false, true, DefaultNestedDelimiter);
        }
        return null;
    }

    public static string GetTypeName(Type type, bool fullName = true,
        bool includeGenericParameterNames = false, bool includeGenericArguments = true, char nestedTypeDelimiter = DefaultNestedDelimiter) {
        var builder = new StringBuilder();
        // The NameOptions constructor takes parameter names before arguments, matching this
        // method's parameter list rather than the struct's field order.
        AppendTypeName(builder, type, new NameOptions(fullName, includeGenericParameterNames, includeGenericArguments, nestedTypeDelimiter));
        return builder.ToString();
    }

    private static void AppendTypeName(StringBuilder builder, Type type, in NameOptions options) {
        if (type.IsArray) {
            AppendArrayTypeName(builder, type, in options);
            return;
        }

        if (type.IsGenericType) {
            var genericArguments = type.GetGenericArguments();
            AppendGenericTypeName(builder, type, genericArguments, genericArguments.Length, in options);
            return;
        }

        string builtInName;
        if (BuiltInTypeNames.TryGetValue(type, out builtInName)) {
            builder.Append(builtInName);
            return;
        }

        // An unbound parameter writes nothing unless names are requested, so the open List<T>
        // definition prints as "List<>".
        if (type.IsGenericParameter) {
            if (!options.IncludeGenericParameterNames()) return;

            builder.Append(type.Name);
            return;
        }

        var name = options.FullName() ? type.FullName : type.Name;

        builder.Append(name);

        // Only the span just appended, starting at builder.Length - name.Length, is rewritten;
        // with '.' as the delimiter, "Outer+Inner" becomes "Outer.Inner".
        if (options.NestedTypeDelimiter() != DefaultNestedDelimiter) {
            builder.Replace(DefaultNestedDelimiter, options.NestedTypeDelimiter(), builder.Length - name.Length, name.Length);
        }
    }

    /// <summary>
    /// Writes the innermost element name once, then one bracket group per array level from the
    /// outermost inward: int[][,] gives "int", then "[]", then "[,]".
    /// </summary>
    private static void AppendArrayTypeName(StringBuilder builder, Type type, in NameOptions options) {
        var elementType = type;

        while (elementType.IsArray) {
            elementType = elementType.GetElementType()!;
        }

        AppendTypeName(builder, elementType, in options);

        while (type.IsArray) {
            builder.Append('[');
            // A rank-2 array gets one comma, giving "[,]"; rank 1 gets none.
            builder.Append(',', type.GetArrayRank() - 1);
            builder.Append(']');
            type = type.GetElementType()!;
        }
    }

    /// <summary>
    /// A nested generic type also carries its enclosing types' arguments, so offset skips them and
    /// the recursive call, limited to argumentCount = offset, prints the enclosing type from the
    /// same array. For Outer&lt;int&gt;.Inner&lt;string&gt; the arguments are [int, string] and
    /// offset is 1, giving "Outer&lt;int&gt;+Inner&lt;string&gt;".
    /// </summary>
    private static void AppendGenericTypeName(StringBuilder builder, Type type, Type[] genericArguments,
        int argumentCount, in NameOptions options) {
        var offset = 0;

        if (type.IsNested) {
            offset = type.DeclaringType!.GetGenericArguments().Length;
        }

        if (options.FullName()) {
            if (type.IsNested) {
                AppendGenericTypeName(builder, type.DeclaringType!, genericArguments, offset, in options);

                builder.Append(options.NestedTypeDelimiter());
            } else if (!string.IsNullOrEmpty(type.Namespace)) {
                builder.Append(type.Namespace);
                builder.Append('.');
            }
        }

        var tickIndex = type.Name.IndexOf('`');
        // No backtick means the type has no parameters of its own, such as a plain class nested in
        // a generic one, so it ends without angle brackets.
        if (tickIndex <= 0) {
            builder.Append(type.Name);
            return;
        }

        builder.Append(type.Name, 0, tickIndex);

        // With arguments switched off, the name stops at the backtick, for example "List".
        if (!options.IncludeGenericArguments()) return;

        builder.Append('<');
        for (var index = offset; index < argumentCount; index++) {
            AppendTypeName(builder, genericArguments[index], in options);

            if (index + 1 == argumentCount) continue;

            builder.Append(',');

            // A space follows the comma only when the next argument prints text, so Dictionary<,>
            // stays compact while named parameters give "Dictionary<TKey, TValue>".
            if (options.IncludeGenericParameterNames() || !genericArguments[index + 1].IsGenericParameter) {
                builder.Append(' ');
            }
        }

        builder.Append('>');
    }

    /// <summary>
    /// This is passed by in through the recursion, so the readonly struct is not copied on each
    /// call.
    /// </summary>
    readonly struct NameOptions {
        public bool FullName() {
            return fullName;
        }

        public bool IncludeGenericArguments() {
            return includeGenericArguments;
        }

        public bool IncludeGenericParameterNames() {
            return includeGenericParameterNames;
        }

        public char NestedTypeDelimiter() {
            return nestedTypeDelimiter;
        }

        readonly bool fullName;
        readonly bool includeGenericArguments;
        readonly bool includeGenericParameterNames;
        readonly char nestedTypeDelimiter;

        public NameOptions(bool fullName, bool includeGenericParameterNames, bool includeGenericArguments, char nestedTypeDelimiter) {
            this.fullName = fullName;
            this.includeGenericArguments = includeGenericArguments;
            this.includeGenericParameterNames = includeGenericParameterNames;
            this.nestedTypeDelimiter = nestedTypeDelimiter;
        }
    }
}

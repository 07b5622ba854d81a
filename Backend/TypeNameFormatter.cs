using System;
using System.Collections.Generic;
using System.Text;

static class TypeNameFormatter
{
    public static string GetTypeDisplayName(object item, bool fullName = true)
    {
        if (item != null)
        {
            return GetTypeDisplayName(item.GetType(), fullName, false, true, '+');
        }

        return null;
    }

    public static string GetTypeDisplayName(
        Type type,
        bool fullName = true,
        bool includeGenericParameterNames = false,
        bool includeGenericParameters = true,
        char nestedTypeDelimiter = '+'
    )
    {
        StringBuilder builder;
        DisplayOptions options;
        builder = new StringBuilder();
        options = new DisplayOptions(
            fullName,
            includeGenericParameterNames,
            includeGenericParameters,
            nestedTypeDelimiter
        );
        AppendType(builder, type, in options);
        return builder.ToString();
    }

    static void AppendType(StringBuilder builder, Type type, in DisplayOptions options)
    {
        if (type.IsGenericType)
        {
            var genericArguments = type.GetGenericArguments();
            AppendGenericType(builder, type, genericArguments, genericArguments.Length, in options);
            return;
        }

        if (type.IsArray)
        {
            AppendArrayType(builder, type, in options);
            return;
        }

        if (BuiltInTypeNames.TryGetValue(type, out var builtInName))
        {
            builder.Append(builtInName);
            return;
        }

        if (type.IsGenericParameter)
        {
            if (options.IncludesGenericParameterNames())
            {
                builder.Append(type.Name);
            }
            return;
        }

        var name = options.IsFullName() ? type.FullName : type.Name;
        builder.Append(name);

        if (options.GetNestedTypeDelimiter() != DefaultNestedTypeDelimiter)
        {
            builder.Replace(
                DefaultNestedTypeDelimiter,
                options.GetNestedTypeDelimiter(),
                builder.Length - name.Length,
                name.Length
            );
        }
    }

    static void AppendArrayType(StringBuilder builder, Type type, in DisplayOptions options)
    {
        var elementType = type;
        while (elementType.IsArray)
        {
            elementType = elementType.GetElementType();
        }

        AppendType(builder, elementType, in options);

        while (type.IsArray)
        {
            builder.Append('[');
            builder.Append(',', type.GetArrayRank() - 1);
            builder.Append(']');
            type = type.GetElementType();
        }
    }

    static void AppendGenericType(
        StringBuilder builder,
        Type type,
        Type[] genericArguments,
        int length,
        in DisplayOptions options
    )
    {
        var offset = 0;
        if (type.IsNested)
        {
            offset = type.DeclaringType.GetGenericArguments().Length;
        }

        if (options.IsFullName())
        {
            if (type.IsNested)
            {
                AppendGenericType(builder, type.DeclaringType, genericArguments, offset, in options);
                builder.Append(options.GetNestedTypeDelimiter());
            }
            else if (!string.IsNullOrEmpty(type.Namespace))
            {
                builder.Append(type.Namespace);
                builder.Append('.');
            }
        }

        var genericPartIndex = type.Name.IndexOf('`');
        if (genericPartIndex <= 0)
        {
            builder.Append(type.Name);
            return;
        }

        builder.Append(type.Name, 0, genericPartIndex);

        if (!options.IncludesGenericParameters())
        {
            return;
        }

        builder.Append('<');
        for (var index = offset; index < length; index++)
        {
            AppendType(builder, genericArguments[index], in options);
            if (index + 1 == length)
            {
                continue;
            }

            builder.Append(',');
            if (options.IncludesGenericParameterNames() || !genericArguments[index + 1].IsGenericParameter)
            {
                builder.Append(' ');
            }
        }
        builder.Append('>');
    }

    readonly struct DisplayOptions
    {
        readonly bool fullName;
        readonly bool includeGenericParameters;
        readonly bool includeGenericParameterNames;
        readonly char nestedTypeDelimiter;

        public DisplayOptions(
            bool fullName,
            bool includeGenericParameterNames,
            bool includeGenericParameters,
            char nestedTypeDelimiter
        )
        {
            this.fullName = fullName;
            this.includeGenericParameters = includeGenericParameters;
            this.includeGenericParameterNames = includeGenericParameterNames;
            this.nestedTypeDelimiter = nestedTypeDelimiter;
        }

        public bool IsFullName()
        {
            return fullName;
        }

        public bool IncludesGenericParameters()
        {
            return includeGenericParameters;
        }

        public bool IncludesGenericParameterNames()
        {
            return includeGenericParameterNames;
        }

        public char GetNestedTypeDelimiter()
        {
            return nestedTypeDelimiter;
        }
    }

    static TypeNameFormatter()
    {
        BuiltInTypeNames = new Dictionary<Type, string>
        {
            { typeof(void), "void" },
            { typeof(bool), "bool" },
            { typeof(byte), "byte" },
            { typeof(char), "char" },
            { typeof(decimal), "decimal" },
            { typeof(double), "double" },
            { typeof(float), "float" },
            { typeof(int), "int" },
            { typeof(long), "long" },
            { typeof(object), "object" },
            { typeof(sbyte), "sbyte" },
            { typeof(short), "short" },
            { typeof(string), "string" },
            { typeof(uint), "uint" },
            { typeof(ulong), "ulong" },
            { typeof(ushort), "ushort" },
        };
    }

    const char DefaultNestedTypeDelimiter = '+';

    static readonly Dictionary<Type, string> BuiltInTypeNames;
}

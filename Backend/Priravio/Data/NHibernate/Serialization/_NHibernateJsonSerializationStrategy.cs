/*
 * Resolves JSON contracts so that property names are camel-cased by a custom routine, while
 * dictionary keys pass through unchanged.
 */
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Serialization;

namespace Priravio.Data.NHibernate.Serialization;

internal sealed class NHibernateJsonSerializationStrategy
    : DefaultJsonSerializationStrategy

{
    protected override string ResolvePropertyName(string propertyName) =>
        ToCamelCase(propertyName);

    protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
    {
        var retVal = base.CreateDictionaryContract(objectType);
        // Dictionary keys are written exactly as given, replacing whatever key resolver the base
        // contract set.
        retVal.DictionaryKeyResolver = key => key;
        return retVal;
    }

    public static string ToCamelCase(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        if (!char.IsUpper(value[0]))
            return value;

        var builder = new StringBuilder();
        for (var index = 0; index < value.Length; index++)
        {
            var hasNext = index + 1 < value.Length;
            // Lowers the leading run of capitals and stops before the capital that starts the next
            // word, so "URLValue" becomes "urlValue" and "ID" becomes "id".
            if (index != 0 && hasNext && !char.IsUpper(value[index + 1]))
            {
                builder.Append(value.Substring(index));
                break;
            }

            builder.Append(char.ToLower(value[index], CultureInfo.InvariantCulture));
        }

        return builder.ToString();
    }
}

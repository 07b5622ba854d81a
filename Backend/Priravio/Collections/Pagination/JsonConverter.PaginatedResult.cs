using System.Text.Json;
using System.Text.Json.Serialization;

namespace Priravio.Collections.Pagination;

/// <summary>
/// JSON converter for <see cref="PaginatedResult{T}"/>: a page is written as an object with its
/// <c>items</c>, <c>pagination</c> and <c>customItems</c> (as <see cref="IPaginatedResult{T}"/>), not as the bare
/// list it also is, and read back from that object.
/// </summary>
internal sealed class PaginatedResultJsonConverter : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert)
        => typeToConvert.IsGenericType && typeToConvert.GetGenericTypeDefinition() == typeof(PaginatedResult<>);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        => (JsonConverter)Activator.CreateInstance(typeof(PageConverter<>).MakeGenericType(typeToConvert.GenericTypeArguments[0]))!;

    private sealed class PageConverter<T> : JsonConverter<PaginatedResult<T>>
    {
        public override PaginatedResult<T>? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var page = JsonSerializer.Deserialize<Page>(ref reader, options);
            return page == null ? null : new PaginatedResult<T>(page.Pagination, page.Items);
        }

        public override void Write(Utf8JsonWriter writer, PaginatedResult<T> value, JsonSerializerOptions options)
            => JsonSerializer.Serialize<IPaginatedResult<T>>(writer, value, options);

        private sealed class Page
        {
            public List<T>? Items { get; set; }

            public Pagination? Pagination { get; set; }
        }
    }
}

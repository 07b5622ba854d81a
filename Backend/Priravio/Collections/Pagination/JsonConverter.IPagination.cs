/*
 * Builds an IPagination from a JSON object by first trying offset fields (skipCount/takeCount)
 * and, only when neither is present, page fields (page or pageNumber with pageSize). Property
 * names match case-insensitively, integers may arrive as numbers or numeric strings, and an
 * optional maxTakeCount can lower but not raise the 1000 cap. ArgumentException from the
 * pagination constructors is rethrown as JsonException so the serializer reports bad input.
 * Writing hands off to the value's runtime type.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Priravio.Collections.Pagination;

/// <summary>
/// Custom JSON converter for <see cref="IPagination"/>,
/// allowing deserialization from multiple input formats
/// including <c>skipCount/takeCount</c> and <c>page/pageSize</c>.
/// </summary>
internal sealed class IPaginationJsonConverter : JsonConverter<IPagination>
{
    /// <summary>
    /// Hard ceiling for take and page size; ReadMaxTakeCount clamps any client-supplied
    /// maxTakeCount to it.
    /// </summary>
    private const int DefaultMaxTakeCount = 1000;

    public override IPagination? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        // ParseValue consumes the whole value and advances the reader past it, which a converter
        // must do before returning.
        using var document = JsonDocument.ParseValue(ref reader);
        var root = document.RootElement;

        if (root.ValueKind != JsonValueKind.Object)
            throw new JsonException("IPagination payload must be a JSON object.");

        // Offset fields take precedence, so an object carrying skipCount, takeCount and pageSize
        // is read as offset pagination.
        if (TryCreateOffsetPagination(root, out var offset))
            return offset;

        if (TryCreatePagingPagination(root, out var paging))
            return paging;

        throw new JsonException(
            "Unable to deserialize IPagination. Expected skipCount/takeCount or page/pageNumber/pageSize.");
    }

    public override void Write(Utf8JsonWriter writer, IPagination value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // Passing the runtime type rather than IPagination keeps this converter from being chosen
        // again for the same value.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }

    private static bool TryCreateOffsetPagination(JsonElement root, out IPagination? pagination)
    {
        pagination = null;

        var hasSkip = TryGetProperty(root, "skipCount", out var skipElement);
        var hasTake = TryGetProperty(root, "takeCount", out var takeElement);

        if (!hasSkip && !hasTake)
            return false;

        // Sending only one of the pair is an error here and does not fall through to page fields.
        if (!hasSkip || !hasTake)
            throw new JsonException("Both skipCount and takeCount are required for offset pagination.");

        var skipCount = ReadInt32(skipElement, "skipCount");
        var takeCount = ReadInt32(takeElement, "takeCount");
        var maxTakeCount = ReadMaxTakeCount(root);

        // Example: a payload maxTakeCount of 5000 is clamped to 1000, so takeCount 1200 fails
        // here.
        if (takeCount > maxTakeCount)
            throw new JsonException($"takeCount must not exceed {maxTakeCount}.");

        try
        {
            pagination = new OffsetPagination(skipCount, takeCount, maxTakeCount);
        }
        catch (ArgumentException exception)
        {
            throw new JsonException(exception.Message, exception);
        }

        return true;
    }

    private static bool TryCreatePagingPagination(JsonElement root, out IPagination? pagination)
    {
        pagination = null;

        var hasPage = TryGetProperty(root, "page", out var pageElement);
        var hasPageNumber = TryGetProperty(root, "pageNumber", out var pageNumberElement);
        var hasPageSize = TryGetProperty(root, "pageSize", out var pageSizeElement);

        if (!hasPage && !hasPageNumber && !hasPageSize)
            return false;

        // page wins over pageNumber when both are sent.
        var pageSource = hasPage ? pageElement : pageNumberElement;
        // With neither present, pageNumberElement is the default element, whose kind is Undefined;
        // this happens when only pageSize is sent.
        if (pageSource.ValueKind == JsonValueKind.Undefined)
            throw new JsonException("page or pageNumber is required for paging pagination.");

        if (!hasPageSize)
            throw new JsonException("pageSize is required for paging pagination.");

        var pageNumber = ReadInt32(pageSource, hasPage ? "page" : "pageNumber");
        var pageSize = ReadInt32(pageSizeElement, "pageSize");
        var maxTakeCount = ReadMaxTakeCount(root);

        if (pageSize > maxTakeCount)
            throw new JsonException($"pageSize must not exceed {maxTakeCount}.");

        try
        {
            pagination = new PagingPagination(pageNumber, pageSize, maxTakeCount);
        }
        catch (ArgumentException exception)
        {
            throw new JsonException(exception.Message, exception);
        }

        return true;
    }

    private static bool TryGetProperty(JsonElement root, string name, out JsonElement value)
    {
        // Linear scan where the first case-insensitive match wins, so for duplicates such as
        // "Page" and "page" the earlier one is used.
        foreach (var property in root.EnumerateObject())
        {
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                value = property.Value;
                return true;
            }
        }

        value = default;
        return false;
    }

    private static int ReadInt32(JsonElement element, string propertyName)
    {
        // Both 25 and "25" yield 25; 2.5, true, null or a number outside the Int32 range throw.
        return element.ValueKind switch
        {
            JsonValueKind.Number when element.TryGetInt32(out var value) => value,
            JsonValueKind.String when int.TryParse(element.GetString(), out var value) => value,
            _ => throw new JsonException($"Property '{propertyName}' must be a valid integer.")
        };
    }

    private static int ReadOptionalInt32(JsonElement root, string propertyName, int defaultValue)
    {
        return TryGetProperty(root, propertyName, out var value)
            ? ReadInt32(value, propertyName)
            : defaultValue;
    }

    private static int ReadMaxTakeCount(JsonElement root)
    {
        // Absent gives 1000, 200 gives 200, and 5000 gives 1000. A zero or negative value passes
        // through, so every positive size then fails the size check.
        return Math.Min(ReadOptionalInt32(root, "maxTakeCount", DefaultMaxTakeCount), DefaultMaxTakeCount);
    }
}

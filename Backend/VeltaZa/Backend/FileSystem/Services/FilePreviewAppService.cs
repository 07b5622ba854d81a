/*
 * Supports file search and preview: a lazy wrapper over a file sequence that drops items under
 * given folders and ties source disposal to a release callback, plus JSON converters storing a
 * folder entry as its path string and a folder stack as its items and last popped entry.
 */
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.FileSystem.Services;

internal class FolderFilteredEnumerable<T> : IEnumerable<T> where T : FileItem
{
    private readonly IEnumerable<T> _source;
    private readonly SearchFolder[] _folders;
    private Action _onRelease;

    public FolderFilteredEnumerable(IEnumerable<T> source, SearchFolder[] folders, Action onRelease)
    {
        _onRelease = onRelease;
        _folders = folders;
        _source = source;
    }

    /// <summary>
    /// Disposes the source first, if it is disposable, then runs the callback; either may be
    /// absent.
    /// </summary>
    public void Release()
    {
        (_source as IDisposable)?.Dispose();
        _onRelease?.Invoke();
    }

    public IEnumerator<T> GetEnumerator()
    {
        // A null or empty folder list returns the source enumerator unchanged.
        if (_folders != null && _folders.Length != 0) { return EnumerateFiltered(); }
        return _source.GetEnumerator();
    }

    /// <summary>
    /// Drops, not keeps, each item whose Directory starts with any folder's Directory, compared
    /// ordinally ignoring case; the prefix is a raw string match, so folder "C:\Docs" also drops an
    /// item in "c:\documents".
    /// </summary>
    private IEnumerator<T> EnumerateFiltered()
    {
        foreach (var item in _source)
        {
            string directory = item.Directory;
            bool matched = false;
            for (var i = 0; i < _folders.Length; i++)
            {
                if (directory.IndexOf(_folders[i].Directory, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    matched = true;
                    break;
                }
            }
            if (!matched) yield return item;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

internal class FolderEntryJsonConverter : JsonConverter<FolderEntry>
{
    public override bool CanConvert(Type objectType) => typeof(FolderEntry).IsAssignableFrom(objectType);

    /// <summary>
    /// A JSON null yields null; any other token goes through GetString, which throws on non-string
    /// tokens, and becomes an entry built with -1 as its second argument.
    /// </summary>
    public override FolderEntry? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        string directory = null;
        if (reader.TokenType != JsonTokenType.Null)
        {
            directory = reader.GetString();
        }
        else
        {
            return null;
        }
        if (directory == null) return null;
        return new FolderEntry(directory, -1);
    }

    public override void Write(Utf8JsonWriter writer, FolderEntry value, JsonSerializerOptions options)
    {
        // Uses the stored path, falling back to the directory's full name; when both are null
        // nothing is written.
        var val = value.GetPath() ?? value.GetDirectoryInfo()?.FullName;
        if (val == null) return;
        writer.WriteStringValue(val);
    }
}

internal class FolderStackJsonConverter : JsonConverter<FolderStack>
{
    public override FolderStack? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Count is ignored on reading; the stack is rebuilt from Items and LastPop.
        var root = JsonSerializer.Deserialize<Entry>(ref reader, options);
        if (root == null) return null;
        return new FolderStack(root.Items, root.LastPop);
    }

    public override void Write(Utf8JsonWriter writer, FolderStack value, JsonSerializerOptions options)
    {
        var result = JsonSerializer.Serialize(new Entry(value.GetItems(), value.GetLastPop()), options);
        // Entry is not a FolderStack, so serializing it with the same options does not re-enter
        // this converter; the raw output is still validated.
        writer.WriteRawValue(result, false);
    }

    private class Entry
    {
        public Entry() { }
        public Entry(List<FolderEntry> items, FolderEntry? lastPop)
        {
            Items = items;
            LastPop = lastPop;
            Count = items?.Count ?? 0;
        }

        public FolderEntry LastPop { get; set; }
        public List<FolderEntry> Items { get; set; }
        public int Count { get; set; }
    }
}

namespace VeltaZa.Backend.Queries;

/// <summary>
/// The stop words of the segmenter's dictionaries (App_Data/Resource/PanGu/Dictionaries/StopWord.txt), left out of compiled queries.
/// </summary>
internal static class StopWords
{
    private static readonly Lazy<StopWordFilter?> Filter = new(Load);

    public static bool IsStopWord(string word)
    {
        return Filter.Value?.IsStopWord(word, false, 0, false, 0) ?? false;
    }

    private static StopWordFilter? Load()
    {
        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data/Resource/PanGu/Dictionaries/StopWord.txt");
        if (!File.Exists(path))
            return null;

        var filter = new StopWordFilter();
        filter.LoadStopWords(path);
        return filter;
    }
}

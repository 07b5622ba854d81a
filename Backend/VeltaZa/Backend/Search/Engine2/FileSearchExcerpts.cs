namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// What a file search hit shows of the file: its name, folder, path, the text around the hit, the tags recognized in it and
/// the evidences of the match.
/// </summary>
internal class FileSearchExcerpts
{
    public FileSearchExcerpts(string name, string directory, string path, string content, ContentReadStatus contentStatus, RecognitionTag[] recognitionTags, SearchEvidence[] evidences)
    {
        Name = name;
        Directory = directory;
        Path = path;
        Content = content;
        ContentStatus = contentStatus;
        RecognitionTags = recognitionTags;
        Evidences = evidences;
    }

    public string Name { get; set; }

    public string Directory { get; set; }

    public string Path { get; set; }

    public string Content { get; set; }

    public ContentReadStatus ContentStatus { get; set; }

    public RecognitionTag[] RecognitionTags { get; set; }

    public SearchEvidence[] Evidences { get; set; }
}

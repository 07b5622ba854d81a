// RecognitionTag (gh_eval_ayz.gh_eval_gt.gh_eval_e9): a global alias in SearchFilesAliases.cs



using System;

using System.Diagnostics;
using VeltaZa;
// SearchEvidence (gh_eval_ayz.DemoModeOptions.gh_eval_brs): a global alias in SearchFilesAliases.cs



[DebuggerDisplay("Name={Name}, Path={Path}")]

internal class FileSearchDocument : IFileDocument

{

    private string _name;

    private string _directory;

    private string _content;

    private ContentReadStatus _contentReadStatus;

    /// <summary>
    /// Set only by the full constructor and exposed through a getter-only property, so a document
    /// built with the parameterless constructor keeps null Flags for its lifetime.
    /// </summary>
    private readonly string[] _flags;

    private RecognitionTag[] _recognitionTags;

    private SearchEvidence[] _evidences;

    private string _path;



    public string Name

    {

        get => _name;

        set => _name = value;

    }



    public string Directory

    {

        get => _directory;

        set => _directory = value;

    }



    public string Content

    {

        get => _content;

        set => _content = value;

    }



    public ContentReadStatus ContentReadStatus

    {

        get => _contentReadStatus;

        set => _contentReadStatus = value;

    }



    public string[] Flags => _flags;



    public RecognitionTag[] RecognitionTags

    {

        get => _recognitionTags;

        set => _recognitionTags = value;

    }



    public SearchEvidence[] Evidences

    {

        get => _evidences;

        set => _evidences = value;

    }



    public string Path

    {

        get => _path;

        set => _path = value;

    }



    /// <summary>
    /// Leaves every field at its default, so Flags stays null permanently and Evidences stays null
    /// until assigned.
    /// </summary>
    public FileSearchDocument()

    {

    }



    /// <summary>
    /// The flags and recognitionTags arguments default to null when omitted.
    /// </summary>
    public FileSearchDocument(string name, string directory, string path, string content, ContentReadStatus contentReadStatus, string[] flags = null,

        RecognitionTag[] recognitionTags = null)

    {

        Name = name;

        Directory = directory;

        Path = path;

        Content = content;

        ContentReadStatus = contentReadStatus;

        _flags = flags;

        RecognitionTags = recognitionTags;

        // Evidences is derived from the tags once, at construction; assigning RecognitionTags
        // later does not recompute Evidences, so callers changing tags must also set Evidences to
        // keep them consistent.
        Evidences = SearchEvidenceFactory.FromRecognitionTags(recognitionTags);

    }

}

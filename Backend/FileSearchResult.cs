/*
 * Wraps a file-system entry as a search hit with its score, excerpt and optional
 * FileSearchDocument; file entries also carry an identifier, and optionally the index entry that
 * matched, whose Doc value seeds MatchIndex.
 */
using VeltaZa.Backend.Search.Contracts;

using System.Diagnostics;
using VeltaZa;



[DebuggerDisplay("Excerpt={Excerpt}, Model={Model}")]

internal class FileSearchResult : SearchHit<IFileSystemEntry, FileSearchDocument>

{

    internal IndexDocumentEntry Match;

    internal string Identifier;

    /// <summary>
    /// Returns a reference to the Match field itself, so assignments made through it change this
    /// result's Match.
    /// </summary>
    internal ref IndexDocumentEntry MatchRef => ref Match;

    private int? _matchIndex;



    /// <summary>
    /// Leaves Identifier, Match and MatchIndex unset.
    /// </summary>
    public FileSearchResult(IFileSystemEntry model, in float score, string excerpt, FileSearchDocument file = null) : base(model, file, score, excerpt)

    {

    }



    public FileSearchResult(IFileEntry model, in float score, string excerpt, FileSearchDocument file = null) : base(model, file, score, excerpt)

    {

        Identifier = FileItemExtensions.b(model);

    }



    public FileSearchResult(IFileEntry model, in float score, string excerpt, FileSearchDocument file, in IndexDocumentEntry match) : base(model, file,

        score, excerpt)

    {

        Identifier = FileItemExtensions.b(model);

        Match = match;

        // Copied once from match.Doc; later changes to Match do not update MatchIndex.
        MatchIndex = match.Doc;

    }



    public int? MatchIndex

    {

        get => _matchIndex;

        set => _matchIndex = value;

    }

}

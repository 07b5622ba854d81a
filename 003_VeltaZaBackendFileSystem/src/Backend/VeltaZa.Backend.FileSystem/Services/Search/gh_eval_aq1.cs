using VeltaZa.Backend.Search.Contracts;

using System.Diagnostics;



[DebuggerDisplay("Excerpt={Excerpt}, Model={Model}")]

internal class FileSearchResult : gh_eval_i1<gh_eval_ol, FileSearchDocument>

{

    internal gh_eval_lb Match;

    internal string Identifier;

    internal ref gh_eval_lb eval_a => ref Match;

    private int? _matchIndex;



    public FileSearchResult(gh_eval_ol model, in float score, string excerpt, FileSearchDocument file = null) : base(model, file, score, excerpt)

    {

    }



    public FileSearchResult(gh_eval_om model, in float score, string excerpt, FileSearchDocument file = null) : base(model, file, score, excerpt)

    {

        Identifier = gh_eval_awo.b(model);

    }



    public FileSearchResult(gh_eval_om model, in float score, string excerpt, FileSearchDocument file, in gh_eval_lb match) : base(model, file,

        score, excerpt)

    {

        Identifier = gh_eval_awo.b(model);

        Match = match;

        MatchIndex = match.eval_a;

    }



    public int? MatchIndex

    {

        get => _matchIndex;

        set => _matchIndex = value;

    }

}

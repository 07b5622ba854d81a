/// <summary>
/// A search hit (gh_eval_i1, the base of FileSearchResult FileSearchResult): the file it found (b), its document in the index,
/// its score (d) and the excerpt of its text.
/// </summary>
internal class gh_eval_i1<TModel, TFile>
{
    public TModel b;

    public TFile c;

    public float d;

    public string a;

    public gh_eval_i1(TModel model, TFile file, float score, string excerpt)
    {
        b = model;
        c = file;
        d = score;
        a = excerpt;
    }

    public TFile eval_b() => c;
}

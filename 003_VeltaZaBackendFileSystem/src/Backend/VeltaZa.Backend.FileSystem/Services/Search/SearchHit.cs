/// <summary>
/// A search hit (SearchHit, the base of FileSearchResult FileSearchResult): the file it found (b), its document in the index,
/// its score (d) and the excerpt of its text.
/// </summary>
internal class SearchHit<TModel, TFile>
{
    public TModel b;

    public TFile c;

    public float d;

    public string a;

    public SearchHit(TModel model, TFile file, float score, string excerpt)
    {
        b = model;
        c = file;
        d = score;
        a = excerpt;
    }

    public TFile GetFile() => c;
}

/// <summary>
/// A search hit (SearchHit, the base of FileSearchResult FileSearchResult): the file it found (b), its document in the index,
/// its score (d) and the excerpt of its text.
/// </summary>
internal class SearchHit<TModel, TFile>
{
    public TModel Model;

    public TFile Document;

    public float Score;

    public string Excerpt;

    public SearchHit(TModel model, TFile file, float score, string excerpt)
    {
        Model = model;
        Document = file;
        Score = score;
        Excerpt = excerpt;
    }

    public TFile GetFile() => Document;
}

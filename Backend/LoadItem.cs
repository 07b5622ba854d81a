/// <summary>
/// Wraps a QueryToken with a Loaded flag that starts out false.
/// </summary>
internal class LoadItem {
	public QueryToken Info;
	public bool Loaded;

	public LoadItem(QueryToken info) {
		Info = info;
		Loaded = false;
	}
}

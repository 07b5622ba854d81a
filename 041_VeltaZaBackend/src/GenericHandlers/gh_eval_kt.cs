internal class LoadItem {
	public gh_eval_agi Info;
	public bool Loaded;

	public LoadItem(gh_eval_agi info) {
		Info = info;
		Loaded = false;
	}
}

#nullable disable

class DirectorySetupRequest
{
	private string path;
	private gh_eval_jb indexingOptions;
	private gh_eval_hm contentResolveOptions;

	public required string Path
	{
		get { return path; }
		set { path = value; }
	}

	public gh_eval_jb IndexingOptions
	{
		get { return indexingOptions; }
		set { indexingOptions = value; }
	}

	public gh_eval_hm ContentResolveOptions
	{
		get { return contentResolveOptions; }
		set { contentResolveOptions = value; }
	}
}

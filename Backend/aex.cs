/*
 * Carries the input for setting up a directory: a Path that must be set when the object is
 * created, plus indexing and content-resolve options that stay null unless assigned.
 */
#nullable disable

class DirectorySetupRequest
{
	private string path;
	private IndexingContext indexingOptions;
	private ContentResolveOptions contentResolveOptions;

	public required string Path
	{
		get { return path; }
		set { path = value; }
	}

	public IndexingContext IndexingOptions
	{
		get { return indexingOptions; }
		set { indexingOptions = value; }
	}

	public ContentResolveOptions ContentResolveOptions
	{
		get { return contentResolveOptions; }
		set { contentResolveOptions = value; }
	}
}

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[gh_eval_bfd]
	internal class PathArgument : gh_eval_o6
	{
		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}

		public gh_eval_pi SmartDocument
		{
			get
			{
				return this.smartDocument;
			}
			set
			{
				this.smartDocument = value;
			}
		}

		public gh_eval_pl FragmentOptions
		{
			get
			{
				return this.fragmentOptions;
			}
			init
			{
				this.fragmentOptions = value;
			}
		}

		public PathArgument()
		{
		}

		public PathArgument(string path)
		{
			Path = path;
		}

		public PathArgument(PathArgument other)
		{
			Path = other.Path;
			SmartDocument = other.SmartDocument;
			FragmentOptions = other.FragmentOptions;
		}

		private string path;

		private gh_eval_pi smartDocument;

		private readonly gh_eval_pl fragmentOptions;
	}
}

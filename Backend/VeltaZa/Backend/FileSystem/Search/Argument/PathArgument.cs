/*
 * Search argument holding a target path, a scored highlight result and highlighter settings.
 * FragmentOptions is init-only, so it is fixed once construction or the object initializer
 * finishes. The copy constructor takes all three values from another instance.
 */
using VeltaZa.Backend.asset.lucene_n;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class PathArgument : SearchArgument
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

		public ScoredFileHighlightResult SmartDocument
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

		public HighlighterSettings FragmentOptions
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

		/// <summary>
		/// Reads other's properties directly, so other must not be null.
		/// </summary>
		public PathArgument(PathArgument other)
		{
			Path = other.Path;
			SmartDocument = other.SmartDocument;
			FragmentOptions = other.FragmentOptions;
		}

		private string path;

		private ScoredFileHighlightResult smartDocument;

		private readonly HighlighterSettings fragmentOptions;
	}
}

/*
 * Pairs a path, held by the non-generic base class, with a search argument of any type, set either
 * through the property or by a constructor.
 */
namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class PathArgument<TArgument> : PathArgument
	{
		public TArgument SearchArgument
		{
			get
			{
				return this.searchArgument;
			}
			set
			{
				this.searchArgument = value;
			}
		}

		/// <summary>
		/// Leaves the search argument at its default for TArgument, such as null for reference
		/// types.
		/// </summary>
		public PathArgument()
		{
		}

		public PathArgument(string path, TArgument searchArgument) : base(path)
		{
			SearchArgument = searchArgument;
		}

		public PathArgument(PathArgument other, TArgument searchArgument) : base(other)
		{
			SearchArgument = searchArgument;
		}

		private TArgument searchArgument;
	}
}

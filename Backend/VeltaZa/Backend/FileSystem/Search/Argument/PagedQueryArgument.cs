/*
 * Pairs a path with a PagedQuery, either from a plain path or from an existing PathArgument
 * together with a new query.
 */
namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class PagedQueryArgument : PathArgument<PagedQuery>
	{
		public PagedQueryArgument()
		{
		}

		public PagedQueryArgument(string path, PagedQuery searchArgument) : base(path, searchArgument)
		{
		}

		public PagedQueryArgument(PathArgument other, PagedQuery searchArgument) : base(other, searchArgument)
		{
			SearchArgument = searchArgument;
		}
	}
}

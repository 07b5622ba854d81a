/*
 * Specializes the generic path argument so a path can carry a CustomQuery.
 */
namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class CustomQueryArgument : PathArgument<CustomQuery>
	{
		public CustomQueryArgument()
		{
		}

		public CustomQueryArgument(string path, CustomQuery searchArgument) : base(path, searchArgument)
		{
		}
	}
}

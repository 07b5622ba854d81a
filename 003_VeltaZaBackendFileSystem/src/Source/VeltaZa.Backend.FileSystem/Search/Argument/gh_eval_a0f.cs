namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[gh_eval_bfd]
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

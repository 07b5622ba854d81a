/// <summary>
/// The options of a file search of the query service (<see cref="VolumeQueryService"/>); its callers pass only the default.
/// </summary>
internal enum FileQueryOptions
{
	Default
}

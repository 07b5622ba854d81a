/// <summary>
/// The volume search the search controller takes (its gh_eval_a2c, 003 DordeTo.gh_eval_a2c, the NTFS volume provider, which another change brings in). The controller calls none of its members.
/// </summary>
internal interface IVolumeSearchService
{
}

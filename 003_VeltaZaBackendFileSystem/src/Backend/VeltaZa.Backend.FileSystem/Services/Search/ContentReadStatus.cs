/// <summary>
/// Whether the text of a searched document was read (gh_eval_hi).
/// </summary>
internal enum ContentReadStatus
{
    NotRead = 0,
    Read = 1
}

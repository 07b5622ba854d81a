/// <summary>
/// Whether the text of a searched document was read (ContentReadStatus).
/// </summary>
internal enum ContentReadStatus
{
    NotRead = 0,
    Read = 1
}

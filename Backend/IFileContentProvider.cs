/// <summary>
/// The file content provider (<c>gh_eval_avz</c>, built as DefaultFileContentProvider): a file's text for the index.
/// </summary>
internal interface IFileContentProvider
{
}

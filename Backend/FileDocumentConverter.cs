/// <summary>
/// The base of the converters between index documents and file rows (<c>FileContentDocument</c>); the folder move
/// (<c>FolderMoveProcessor</c>) is given one and calls none of it.
/// </summary>
internal class FileDocumentConverter
{
}

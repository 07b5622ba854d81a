using System.Diagnostics;

/// <summary>
/// The resolve child file content context.
/// </summary>
[DebuggerDisplay("File = {" + nameof(File) + "}, Parent = {" + nameof(Parent) + "}")]
class ResolveChildFileContentContext
{
	/// <summary>
	/// Each link holds one temp file and the link of the context that created it. Null ends the
	/// chain.
	/// </summary>
	public readonly ResolveChildFileContentContext Parent;

	public readonly FileMetadata File;

	public readonly TempFile TempFile;

	public ResolveChildFileContentContext(FileMetadata file, TempFile tempFile, ResolveChildFileContentContext parent)
	{
		Parent = parent;
		File = file;
		TempFile = tempFile;
	}
}

/// <summary>
/// The resolve redirect file content context.
/// </summary>
[DebuggerDisplay("File = {File}, Parent = {Source}")]
class ResolveRedirectFileContentContext
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ResolveRedirectFileContentContext"/> class.
	/// </summary>
	/// <param name="file">
	/// The file Metadata.
	/// </param>
	/// <param name="tempFile">
	/// The temp file.
	/// </param>
	/// <param name="source">
	/// The source.
	/// </param>
	public ResolveRedirectFileContentContext(FileMetadata file, TempFile tempFile, FileMetadata source)
	{
		Source = source;
		File = file;
		TempFile = tempFile;
	}

	/// <summary>
	/// This is the metadata of the context that issued the redirect, so a redirect records only one
	/// step back.
	/// </summary>
	public readonly FileMetadata Source;

	public readonly FileMetadata File;

	public readonly TempFile TempFile;
}

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Logging;

/// <summary>
/// The resolve file content context.
/// </summary>
[DebuggerDisplay("FileMetadata = {"+nameof(FileMetadata)+"}, Parent = {"+nameof(Parent)+"}, IndexingOptions = {"+nameof(IndexingOptions)+"}, ContentResolveOptions = {"+nameof(ContentResolveOptions)+"}")]
class ResolveFileContentContext : IDisposable
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ResolveFileContentContext"/> class.
	/// </summary>
	/// <param name="provider">
	/// The provider.
	/// </param>
	/// <param name="indexingOptions">
	/// The indexing Options.
	/// </param>
	/// <param name="fileObject">
	/// The file Object.
	/// </param>
	/// <param name="id">
	/// The id.
	/// </param>
	/// <param name="parent">
	/// The parent.
	/// </param>
	/// <param name="redirect">
	/// The redirect.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// </exception>
	public ResolveFileContentContext(FileContentProvider provider, IndexingOptions indexingOptions, FileObject fileObject, string id = null, ResolveChildFileContentContext parent = null, ResolveRedirectFileContentContext redirect = null)
	{
		if (fileObject == null)
		{
			throw new ArgumentNullException(nameof(fileObject));
		}

		Provider = provider;
		IndexingOptions = indexingOptions;
		FileMetadata = new FileMetadata(fileObject) ?? CreateFakeMetadata();
		ContentResolveOptions = ContentResolveOptions.Default;
		Id = id;
		Parent = parent;
		this.redirect = redirect;
		// This must follow the IndexingOptions assignment because it reads ResolveTimeout from it.
		InitializeCancellation();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ResolveFileContentContext"/> class.
	/// </summary>
	/// <param name="provider">
	/// The provider.
	/// </param>
	/// <param name="indexingOptions">
	/// The indexing Options.
	/// </param>
	/// <param name="fileMetadata">
	/// The file Metadata.
	/// </param>
	/// <param name="id">
	/// The id.
	/// </param>
	/// <param name="parent">
	/// The parent.
	/// </param>
	/// <param name="redirect">
	/// The redirect.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// </exception>
	public ResolveFileContentContext(FileContentProvider provider, IndexingOptions indexingOptions, FileMetadata fileMetadata, string id = null, ResolveChildFileContentContext parent = null, ResolveRedirectFileContentContext redirect = null)
	{
		if (fileMetadata == null)
		{
			throw new ArgumentNullException(nameof(fileMetadata));
		}

		Provider = provider;
		IndexingOptions = indexingOptions;
		FileMetadata = fileMetadata ?? CreateFakeMetadata();
		ContentResolveOptions = ContentResolveOptions.Default;
		Id = id;
		Parent = parent;
		this.redirect = redirect;
		InitializeCancellation();
	}

	public FileContentProvider Provider;

	/// <summary>
	/// Gets the parent.
	/// </summary>
	public ResolveChildFileContentContext Parent;

	readonly ResolveRedirectFileContentContext redirect;

	/// <summary>
	/// Gets the redirect.
	/// </summary>
	public ResolveRedirectFileContentContext Redirect => redirect;

	/// <summary>
	/// Gets the file metadata.
	/// </summary>
	public FileMetadata FileMetadata;

	/// <summary>
	/// Gets the indexing options.
	/// </summary>
	public IndexingOptions IndexingOptions;

	/// <summary>
	/// Gets the content resolve options.
	/// </summary>
	public ContentResolveOptions ContentResolveOptions;

	/// <summary>
	/// Gets the logger.
	/// </summary>
	public ILogger Logger;

	public ResolveState State = new ResolveState();

	/// <summary>
	/// Gets or sets the id.
	/// </summary>
	public string Id
	{
		get => id;
		set => id = value;
	}

	string id;

	/// <summary>
	/// This stays null when ResolveTimeout is zero or negative. CancellationToken then returns
	/// default, which never cancels.
	/// </summary>
	CancellationTokenSource cancellationTokenSource = default;

	public FileSystemInfo GetFileSystemInfo() => FileMetadata.GetFileSystemInfo();

	/// <summary>
	/// Gets the cancellation token from the cancellation token source.
	/// </summary>
	public CancellationToken CancellationToken => cancellationTokenSource?.Token ?? default;

	Exception exception;

	/// <summary>
	/// Gets the exception.
	/// </summary>
	public Exception Exception => exception;

	/// <summary>
	/// Creates a child context.
	/// </summary>
	public ResolveFileContentContext CreateChild(TempFile tempFile)
	{
		// Must be checked before created a new redirect context or node file context
		Priravio.Diagnostics.Assertion.Assert(tempFile.TempPath != null);
		Priravio.Diagnostics.Assertion.Assert(tempFile.FileMeta != null);

		var fileMeta = tempFile.FileMeta;

		// The child keeps the provider, options and Id. Its link records the new temp file and
		// chains onto this context's own Parent. Redirect is not carried over.
		return new ResolveFileContentContext(Provider, IndexingOptions, fileMeta, Id, new ResolveChildFileContentContext(fileMeta, tempFile, Parent));
	}

	/// <summary>
	/// Creates a sibling context.
	/// </summary>
	public ResolveFileContentContext CreateRedirect(TempFile tempFile)
	{
		// Must be checked before created a new redirect context or node file context
		Priravio.Diagnostics.Assertion.Assert(tempFile.TempPath != null);
		Priravio.Diagnostics.Assertion.Assert(tempFile.FileMeta != null);

		var fileMeta = tempFile.FileMeta;

		// A redirect starts with no Parent chain. Only this context's metadata is kept as its
		// source.
		return new ResolveFileContentContext(Provider, IndexingOptions, fileMeta, Id, null, new ResolveRedirectFileContentContext(fileMeta, tempFile, FileMetadata));
	}

	void InitializeCancellation()
	{
		if (IndexingOptions.ResolveTimeout.TotalSeconds > 0)
		{
			cancellationTokenSource = new CancellationTokenSource();
		}
	}

	static void CancelAfter(CancellationTokenSource source, TimeSpan delay) => source.CancelAfter(delay);

	void ResetState()
	{
		State = new ResolveState();
		var current = cancellationTokenSource;
		if (current != null)
		{
			// TryReset fails once the source has been canceled, so a fresh one replaces it. The
			// replaced source is not disposed here.
			if (current.TryReset() == false)
			{
				cancellationTokenSource = new CancellationTokenSource();
			}
		}
	}

	/// <summary>
	/// Cancels resolving due to timeout.
	/// </summary>
	public void CancelAfterTimeout()
	{
		// The status becomes Timing even without a timeout. In that case the token never cancels.
		State.Status = ResolveStatus.Timing;
		if (IndexingOptions.ResolveTimeout.TotalSeconds > 0)
		{
			// The same positive-timeout test created the source, and ResetState only replaces it,
			// so it is set here. The delay counts from this call; for example, a 30 s timeout
			// cancels 30 s from now.
			CancelAfter(cancellationTokenSource, IndexingOptions.ResolveTimeout);
		}
	}

	/// <summary>
	/// Impacted by deleting.
	/// </summary>
	public void ImpactedByDeleting() => State.Impact = ResolveImpact.Deleted;

	/// <summary>
	/// Impacted by adding.
	/// </summary>
	public void ImpactedByAdding() => State.Impact = ResolveImpact.Added;

	/// <summary>
	/// Impacted by moving.
	/// </summary>
	public void ImpactedByMoving() => SetStatus(ResolveStatus.Moved);

	void SetStatus(ResolveStatus status)
	{
		// TryReset stops a pending CancelAfter timer so the old timeout cannot cancel later work.
		// Its result is ignored, so an already canceled token stays canceled.
		State.Status = status;
		if (cancellationTokenSource != null)
		{
			cancellationTokenSource.TryReset();
		}
	}

	public void SetException(Exception value)
	{
		exception = value;
		SetStatus(ResolveStatus.Faulted);
	}

	static FileMetadata CreateFakeMetadata() => new(new FakeFileObject(), "Fake");

	public void ChangeSource(FileObject fileObject)
	{
		// State and cancellation are reset before the metadata is re-pointed, so the old status,
		// impact and token do not carry over to the new source.
		ResetState();
		FileMetadata.Reset(fileObject);
	}

	public void ChangeSource(string path, FileObject fileObject)
	{
		ResetState();
		FileMetadata.Reset(path, fileObject);
	}

	public void ChangeSource(FileSystemInfo info, FileObject fileObject)
	{
		ResetState();
		FileMetadata.Reset(info, fileObject);
	}

	bool disposed = false;

	public void Dispose()
	{
		// This runs on every call, before the disposed check.
		switch (Logger)
		{
			case IDisposable disposable:
				disposable.Dispose();
				break;
		}

		// clean cancellation token resource
		while (cancellationTokenSource is { } cts)
		{
			cts.Dispose();
			// Stop once the field still holds the source just disposed. Loop again only if it was
			// replaced meanwhile.
			if (ReferenceEquals(cancellationTokenSource, cts))
			{
				break;
			}
		}

		if (disposed)
		{
			return;
		}

		// The fields are cleared only on the first call.
		Logger = null;
		FileMetadata = null;
		ContentResolveOptions = null;
		disposed = true;
	}
}

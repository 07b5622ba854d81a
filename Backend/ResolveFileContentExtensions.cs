using System;
using System.Runtime.CompilerServices;

/// <summary>
/// A null provider falls back to FileContentProvider.Default, and null options fall back to
/// IndexingOptions.Default. A null file throws before the context is built.
/// </summary>
static class ResolveFileContentExtensions
{
	#region Methods

	/// <summary>
	/// 创建根字段内容解析上下文。
	/// </summary>
	/// <param name="source"></param>
	/// <param name="file">
	/// The file.
	/// </param>
	/// <returns>
	/// The <see cref="ResolveFileContentContext"/>.
	/// </returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ResolveFileContentContext CreateRootContext(this FileContentRequest source, FileObject file)
		=> new(
			FileContentProviderExtensions.GetProvider(source) ??
				FileContentProvider.Default,
			source.ContentResolveOptions ?? IndexingOptions.Default,
			file ?? throw new ArgumentNullException(nameof(file)),
			source.Id
		);

	#endregion
}

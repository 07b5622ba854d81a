/*
 * A serializable extract command that adds a fixed set of extract options to the context held by
 * its base class.
 */
using System;
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem.Services
{
	[Serializable]
	internal class MultiChunkArchiveExtractCommand : ArchiveExtractCommandBase
	{
		/// <summary>
		/// Readonly with only a getter, so the options cannot be swapped after construction.
		/// </summary>
		private readonly ExtractOptions _options;

		[NonSerialized]
		private string _description;

		public MultiChunkArchiveExtractCommand(ArchiveOperationContext context, ExtractOptions options) : base(context)
		{
			_options = options;
		}

		public ExtractOptions Options
		{
			get { return _options; }
		}
	}
}

/*
 * Extends the base file command with an archive operation context that can be reassigned after
 * construction.
 */
using System;
using System.Collections.Concurrent;
using Priravio.Redux;

namespace VeltaZa.Backend.FileSystem.Services.Commands
{
	[Serializable]
	internal class SingleFileArchiveExtractCommand : FileCommandBase
	{
		private ArchiveOperationContext _context;

		[NonSerialized]
		private string _description;

		/// <summary>
		/// The base constructor takes the file and path first; the context is then stored unchecked
		/// through its setter.
		/// </summary>
		public SingleFileArchiveExtractCommand(FileEntry file, string path, ArchiveOperationContext context) : base(file, path)
		{
			Context = context;
		}

		public ArchiveOperationContext Context
		{
			get { return _context; }
			set { _context = value; }
		}
	}
}

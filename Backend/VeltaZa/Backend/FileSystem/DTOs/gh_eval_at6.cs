/*
 * Bundles a file entry, its archive info and an archive operation context into one serializable
 * request object, so the three travel together as a single value.
 */
using System;
using Priravio.Core;
using Priravio.Ddd.AppService;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;

namespace VeltaZa.Backend.FileSystem.Dtos
{
	[Serializable]
	internal class GetMultipleArchiveInfoRequestDto
	{
		private FileEntry _file;

		private ArchiveInfo _archive;

		private ArchiveOperationContext _context;

		[NonSerialized]
		private string _description;

		/// <summary>
		/// Each argument goes through its public setter without checks, so nulls are kept, and all
		/// three values can be replaced after construction.
		/// </summary>
		public GetMultipleArchiveInfoRequestDto(FileEntry file, ArchiveInfo archive, ArchiveOperationContext context)
		{
			File = file;
			Archive = archive;
			Context = context;
		}

		public FileEntry File
		{
			get { return _file; }
			set { _file = value; }
		}

		public ArchiveInfo Archive
		{
			get { return _archive; }
			set { _archive = value; }
		}

		public ArchiveOperationContext Context
		{
			get { return _context; }
			set { _context = value; }
		}
	}
}

/*
 * Carries optional criteria for a file system search: a directory, a search pattern, a recursion
 * option and a file system type, each read and written directly through its property.
 */
using System;
using System.IO;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using VeltaZa.Backend;

namespace VeltaZa.Backend.FileSystem.LuceneNetSearch;

internal class FileSystemSearchFilter
{
	private string directory;

	private string searchPattern;

	/// <summary>
	/// Nullable, so an unset option stays distinguishable from TopDirectoryOnly, the enum's zero
	/// value.
	/// </summary>
	private SearchOption? searchOption;

	private FileSystemType? fileSystemType;

	[NonSerialized]
	private string displayText;

	public string Directory
	{
		get
		{
			return directory;
		}
		set
		{
			directory = value;
		}
	}

	public string SearchPattern
	{
		get
		{
			return searchPattern;
		}
		set
		{
			searchPattern = value;
		}
	}

	public SearchOption? SearchOption
	{
		get
		{
			return searchOption;
		}
		set
		{
			searchOption = value;
		}
	}

	public FileSystemType? FileSystemType
	{
		get
		{
			return fileSystemType;
		}
		set
		{
			fileSystemType = value;
		}
	}

	public FileSystemSearchFilter()
	{
	}
}

/*
 * Holds a path as an ordered list of FileSystemPathItem entries plus a separately kept Leaf item,
 * serialized through FileSystemPathJsonConverter. removeAt trims an entry and records it as Leaf,
 * whereas getLeaf reads the last remaining entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using VeltaZa.Backend.FileSystem.Domain.Store;
using VeltaZa.Backend.Indexing;

namespace VeltaZa.Backend.FileSystem.Domain.FileSystems;

[ConvertibleToLuceneQuery]
[DebuggerDisplay("Count={Count}")]
[JsonConverter(typeof(FileSystemPathJsonConverter))]
internal class FileSystemPath : ICloneable
{
	private List<FileSystemPathItem> itemsOfPath;

	/// <summary>
	/// Only the copy and list constructors and removeAt set it; the other constructors leave it
	/// null.
	/// </summary>
	private FileSystemPathItem leaf;

	[NonSerialized]
	private string displayText;

	public FileSystemPathItem Leaf
	{
		get => leaf;
		private set => leaf = value;
	}

	internal List<FileSystemPathItem> entries
	{
		get
		{
			return itemsOfPath;
		}
		set
		{
			itemsOfPath = value;
		}
	}

	public int Count => itemsOfPath.Count;

	internal FileSystemPathItem this[in int index] => itemsOfPath[index];

	public FileSystemPath(FileSystemPath source)
	{
		// Copies the list so adding or removing entries on the copy leaves the source's list
		// unchanged.
		itemsOfPath = new List<FileSystemPathItem>(source.itemsOfPath);
		Leaf = source.Leaf;
	}

	internal FileSystemPath(IEnumerable<FileSystemPathItem> items)
	{
		itemsOfPath = new List<FileSystemPathItem>(items);
	}

	public FileSystemPath(int initialCapacity)
	{
		itemsOfPath = new List<FileSystemPathItem>(initialCapacity);
	}

	public FileSystemPath()
	{
		itemsOfPath = new List<FileSystemPathItem>();
	}

	public FileSystemPath(string path)
		: this(new DirectoryInfo(path))
	{
	}

	public FileSystemPath(DirectoryInfo directory)
	{
		itemsOfPath = new List<FileSystemPathItem>();
		// The single entry holds the full directory path, so a relative string such as "logs"
		// becomes absolute against the current directory.
		addItem(new FileSystemPathItem(directory, directory.FullName, 0));
	}

	public FileSystemPath(List<FileSystemPathItem> items, FileSystemPathItem leaf = null)
	{
		// The given list is kept, not copied, so later changes through either reference show in
		// both.
		itemsOfPath = items ?? new List<FileSystemPathItem>();
		Leaf = leaf;
	}

	public void removeAt(int index)
	{
		// Reading first means an out-of-range index throws before Leaf is changed.
		FileSystemPathItem item = itemsOfPath[index];
		Leaf = item;
		itemsOfPath.RemoveAt(index);
	}

	internal void addItem(FileSystemPathItem item)
	{
		itemsOfPath.Add(item);
	}

	internal FileSystemPathItem getLeaf()
	{
		return itemsOfPath[itemsOfPath.Count - 1];
	}

	object ICloneable.Clone()
	{
		return new FileSystemPath(this);
	}

	public FileSystemPath clone()
	{
		return new FileSystemPath(this);
	}
}

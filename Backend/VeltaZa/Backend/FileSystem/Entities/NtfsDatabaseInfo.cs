/*
 * Plain data record for a stored volume index, holding its identifier, volume name, entry, file
 * and directory counts, and a timestamp. NtfsDatabaseInfoMap persists it, so every property has a
 * public getter and setter.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsDatabaseInfo
{
	private string _id;

	private string _volumeName;

	private int _entryCount;

	private int _fileCount;

	private int _directoryCount;

	/// <summary>
	/// Written to the Date column as UTC by the mapping.
	/// </summary>
	private DateTime _date;

	public string Id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	public string VolumeName
	{
		get
		{
			return _volumeName;
		}
		set
		{
			_volumeName = value;
		}
	}

	public int EntryCount
	{
		get
		{
			return _entryCount;
		}
		set
		{
			_entryCount = value;
		}
	}

	public int FileCount
	{
		get
		{
			return _fileCount;
		}
		set
		{
			_fileCount = value;
		}
	}

	public int DirectoryCount
	{
		get
		{
			return _directoryCount;
		}
		set
		{
			_directoryCount = value;
		}
	}

	public DateTime Date
	{
		get
		{
			return _date;
		}
		set
		{
			_date = value;
		}
	}
}

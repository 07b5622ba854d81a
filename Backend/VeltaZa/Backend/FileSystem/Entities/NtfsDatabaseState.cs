/*
 * In-memory state of a volume index: identity, volume name, timestamp and entry, file and
 * directory counts. The constructor fills identity, name and date, and the counts stay zero until
 * set.
 */
using System;
using System.Globalization;

namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsDatabaseState
{
	private int _entryCount;

	private int _fileCount;

	private int _directoryCount;

	private DateTime _date;

	private string _volumeName;

	private string _id;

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

	/// <summary>
	/// Read-only alias of VolumeName that follows any later change to it.
	/// </summary>
	public string Name => VolumeName;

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

	public NtfsDatabaseState(string id, string volumeName, DateTime date)
	{
		Id = id;
		VolumeName = volumeName;
		Date = date;
	}

	/// <summary>
	/// Produces exactly 14 digits, year through second on a 24-hour clock with no separators. The
	/// invariant culture keeps the output the same on every machine locale.
	/// </summary>
	public static string FormatDate(DateTime date)
	{
        return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}
}

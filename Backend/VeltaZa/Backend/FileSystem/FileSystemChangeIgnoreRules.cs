/*
 * Decides whether a reported file-system change should be dropped before further handling. Each
 * IsIgnored overload first applies fixed path and extension rules and a per-path rate check, then
 * skips paths under the program data directory or the application's base directory, and finally
 * defers to the configured filter. Change counts live in a static cache shared by every instance,
 * so repeated calls for the same path from any instance add to the same counter.
 */
using System;
using System.IO;
using Microsoft.Extensions.Caching.Memory;
using VeltaZa.Backend.FileSystem.Eval;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemChangeIgnoreRules
{
	private static readonly MemoryCacheEntryOptions ChangeCounterOptions;

	/// <summary>
	/// Maps each path to its ChangeCounter; entries expire after 60 seconds without a change to
	/// that path.
	/// </summary>
	private static readonly MemoryCache ChangeCounters;

	private readonly IFileSystemFilter _settings;

	private readonly string _excludedPrefix;

	private readonly string _baseDirectory;

	[NonSerialized]
	private string? _extra;

	public FileSystemChangeIgnoreRules(IFileSystemFilter settings)
	{
		_settings = settings;
		_excludedPrefix = ProgramDataDirectory.GetPath();
		_baseDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
	}

	public bool IsIgnored(FileSystemChangeType changeType, string path)
	{
		if (IsIgnoredChange(changeType, path))
		{
			return true;
		}
		// Ordinal comparison, so these prefix checks are case-sensitive.
		if (path.StartsWith(_excludedPrefix, StringComparison.Ordinal))
		{
			return true;
		}
		if (path.StartsWith(_baseDirectory, StringComparison.Ordinal))
		{
			return true;
		}
		return FilterExtensions.IsExcluded(_settings, path);
	}

	public bool IsIgnored(FileSystemChangeType changeType, string path, FileSystemInfo info)
	{
		if (IsIgnoredChange(changeType, path))
		{
			return true;
		}
		if (path.StartsWith(_excludedPrefix, StringComparison.Ordinal))
		{
			return true;
		}
		if (path.StartsWith(_baseDirectory, StringComparison.Ordinal))
		{
			return true;
		}
		return FilterExtensions.IsExcluded(_settings, new FilterEntry(info));
	}

	private static bool IsIgnoredChange(FileSystemChangeType changeType, string path)
	{
		if (IsVolatileFileModification(changeType, path))
		{
			return true;
		}
		if (OperatingSystemInfo.IsRunningOnWindows() && (WindowsSystemPaths.Instance.bkh.IsMatch(path) || WindowsSystemPaths.Instance.bki.IsMatch(path)))
		{
			return true;
		}
		if (path.Contains("/FileIndex/3/"))
		{
			return true;
		}
		if (path.EndsWith("/Database/data/global/pg_control"))
		{
			return true;
		}
		if (path.EndsWith("/host/d/App/cache-data2/Database/data/global/pg_internal.init"))
		{
			return true;
		}
		if (path.Contains("/Database/data/global/pg_internal.init."))
		{
			return true;
		}
		if (path.Contains("/Database/data/pg_wal/"))
		{
			return true;
		}
		// Runs last, so only changes that pass every fixed rule above are counted.
		return IsChangingOften(in changeType, in path);
	}

	/// <summary>
	/// Counts calls per path and ignores a path once it has changed more than five times within the
	/// sliding window. Calls 1 to 5 pass, 6 to 99 are ignored, the 100th passes, 101 to 199 are
	/// ignored, the 200th passes, and so on.
	/// </summary>
	private static bool IsChangingOften(in FileSystemChangeType changeType, in string path)
	{
		ChangeCounter counter;
		if (!ChangeCounters.TryGetValue(path, out var value))
		{
			counter = new ChangeCounter
			{
				Count = 1u
			};
			ChangeCounters.Set(path, counter, ChangeCounterOptions);
		}
		else
		{
			counter = (ChangeCounter)value!;
			counter.Count++;
		}
		uint count = counter.Count;
		if (count % 100u == 0u)
		{
			return false;
		}
		return count > 5u;
	}

	private static bool IsVolatileFileModification(FileSystemChangeType changeType, string path)
	{
		// Created, deleted or renamed files with these extensions are still reported.
		if (changeType != FileSystemChangeType.Modified)
		{
			return false;
		}
		// Upper-casing makes the match case-insensitive; a path without an extension yields an
		// empty string and falls to default.
		string? extension = Path.GetExtension(path)?.ToUpperInvariant();
		if (extension == null)
		{
			return false;
		}
		switch (extension)
		{
		case ".DB":
		case ".SI":
		case ".MDB":
		case ".VHD":
		case ".HDD":
		case ".NVD":
		case ".CFE":
		case ".MDF":
		case ".LDF":
		case ".LCK":
		case ".DEL":
		case ".TIM":
		case ".FNM":
		case ".NVM":
		case ".GEN":
		case ".TMP":
		case ".TIP":
		case ".HDS":
		case ".CFS":
		case ".POS":
		case ".DAT":
		case ".FDT":
		case ".FDX":
		case ".VMDK":
		case ".LOCK":
		case ".TEMP":
		case ".VHDX":
		case ".AVHDX":
		case ".DB-WAL":
		case ".DB-JOURNAL":
			return true;
		default:
			return false;
		}
	}

	static FileSystemChangeIgnoreRules()
	{
		// Each entry counts as size 1 against the 2000 limit, so at most 2000 paths are tracked at
		// once.
		ChangeCounterOptions = new MemoryCacheEntryOptions().SetSize(1L).SetSlidingExpiration(TimeSpan.FromSeconds(60.0));
		ChangeCounters = new MemoryCache(new MemoryCacheOptions
		{
			SizeLimit = 2000L
		});
	}
}

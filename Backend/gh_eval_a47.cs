using System;
using System.Collections.Generic;
using System.Diagnostics;
using VeltaZa.FileSystem.FileChange.ChangeDetect;

/// <summary>
/// Plain holder for run counters and collected exceptions; it does not keep TotalCount,
/// ProcessedCount and FailedCount consistent with each other.
/// </summary>
internal class ProcessStatistics
{
	private int totalCount;

	private int processedCount;

	private int failedCount;

	/// <summary>
	/// Starts as an empty list, so Errors is non-null until a caller assigns another list through
	/// the setter.
	/// </summary>
	private List<Exception> errors = new List<Exception>();

	public int TotalCount
	{
		get
		{
			return totalCount;
		}
		set
		{
			totalCount = value;
		}
	}

	public int ProcessedCount
	{
		get
		{
			return processedCount;
		}
		set
		{
			processedCount = value;
		}
	}

	public int FailedCount
	{
		get
		{
			return failedCount;
		}
		set
		{
			failedCount = value;
		}
	}

	public List<Exception> Errors
	{
		get
		{
			return errors;
		}
		set
		{
			errors = value;
		}
	}
}
/// <summary>
/// The debugger shows each instance by its Directory value.
/// </summary>
[DebuggerDisplay("Directory = {Directory}")]
internal class DirectoryChangeDetect : gh_eval_a5d
{
	private string id;

	private string sourceId;

	private string directory;

	private FileSystemChangeDetectStatus status;

	private DateTime beginDate;

	private DateTime? lastDetectTime;

	/// <summary>
	/// Readonly, so it is assigned only by the constructor or the init accessor below.
	/// </summary>
	private readonly gh_eval_axf directoryProcessState;

	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string SourceId
	{
		get
		{
			return sourceId;
		}
		set
		{
			sourceId = value;
		}
	}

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

	public FileSystemChangeDetectStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public DateTime BeginDate
	{
		get
		{
			return beginDate;
		}
		set
		{
			beginDate = value;
		}
	}

	public DateTime? LastDetectTime
	{
		get
		{
			return lastDetectTime;
		}
		set
		{
			lastDetectTime = value;
		}
	}

	public gh_eval_axf DirectoryProcessState
	{
		get
		{
			return directoryProcessState;
		}
		init
		{
			directoryProcessState = value;
		}
	}

	/// <summary>
	/// Copies each property of source in turn, so a null source throws NullReferenceException at
	/// the first read.
	/// </summary>
	public DirectoryChangeDetect(gh_eval_a5d source, gh_eval_ayl processState)
	{
		Id = source.Id;
		SourceId = source.SourceId;
		Directory = source.Directory;
		Status = source.Status;
		BeginDate = source.BeginDate;
		LastDetectTime = source.LastDetectTime;
		DirectoryProcessState = new gh_eval_axf(processState);
	}

	public static string NewId(string prefix, DateTime date)
	{
		// The "N" format gives 32 hex digits without dashes, and Substring(9) keeps the last 23,
		// giving "prefix.yyyyMMdd_" plus 23 random hex characters.
		return $"{prefix}.{date:yyyyMMdd}_{Guid.NewGuid().ToString("N").Substring(9)}";
	}
}

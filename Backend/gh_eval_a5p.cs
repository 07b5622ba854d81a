/*
 * Holds a file-source request as either a path collection or one file, with a gh_eval_pw type;
 * SetPaths and SetFile each clear the other form.
 */
using System;
using System.Collections.Generic;

internal class FileSourceRequest : gh_eval_a5o
{
	private gh_eval_pw _type;

	[NonSerialized]
	private string _tag;

	public gh_eval_pw Type
	{
		get
		{
			return this._type;
		}
		set
		{
			this._type = value;
		}
	}

	public FileSourceRequest(string sourceId)
		: base(sourceId)
	{
	}

	public void SetPaths(ICollection<string> paths, gh_eval_pw type)
	{
		Paths = paths;
		Type = type;
		FilePath = null;
		FileName = null;
	}

	public void SetFile(gh_eval_awk file, gh_eval_pw type)
	{
		Paths = null;
		// A null file leaves both FilePath and FileName null.
		FilePath = file?.Path;
		FileName = file?.Name;
		Type = type;
	}

	public FileSourceRequest Clone()
	{
		// Paths is copied by reference, so the clone shares the same collection.
		return new FileSourceRequest(SourceId)
		{
			SourceId = SourceId,
			Type = Type,
			Paths = Paths,
			FilePath = FilePath,
			FileName = FileName
		};
	}
}

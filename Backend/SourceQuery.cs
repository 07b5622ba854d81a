/*
 * Holds the parameters of a query over sources: the source ids to include, an optional result
 * count and a pagination setting, each behind a plain get/set property.
 */
using System;
using Priravio.Collections.Pagination;

internal class SourceQuery
{
	private string[] _sourceIds;

	private int? _maxCount;

	private IPagination _pagination;

	[NonSerialized]
	private string _tag;

	public string[] SourceIds
	{
		get
		{
			return this._sourceIds;
		}
		set
		{
			this._sourceIds = value;
		}
	}

	public int? MaxCount
	{
		get
		{
			return this._maxCount;
		}
		set
		{
			this._maxCount = value;
		}
	}

	public IPagination Pagination
	{
		get
		{
			return this._pagination;
		}
		set
		{
			this._pagination = value;
		}
	}
}

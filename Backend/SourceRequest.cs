/*
 * Wraps one source id, set by the constructor through its property and still writable afterwards.
 */
using System;

internal class SourceRequest
{
	private string _sourceId;

	[NonSerialized]
	private string _tag;

	public string SourceId
	{
		get
		{
			return this._sourceId;
		}
		set
		{
			this._sourceId = value;
		}
	}

	public SourceRequest(string sourceId)
	{
		this.SourceId = sourceId;
	}
}

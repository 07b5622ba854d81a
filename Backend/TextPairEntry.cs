using System;

/// <summary>
/// Holds two strings and an enabled flag behind plain properties whose setters store any value,
/// null included, without checks.
/// </summary>
internal class TextPairEntry
{
	private string firstText;

	private string secondText;

	private bool isEnabled;

	[NonSerialized]
	private string transientText;

	public string FirstText
	{
		get
		{
			return firstText;
		}
		set
		{
			firstText = value;
		}
	}

	public string SecondText
	{
		get
		{
			return secondText;
		}
		set
		{
			secondText = value;
		}
	}

	/// <summary>
	/// A new entry starts disabled, because the backing bool defaults to false.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}

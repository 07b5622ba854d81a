/*
 * Records text to add, starting at an offset. The constructor checks the text only when the offset
 * is non-negative.
 */
using System;

internal class TextAddition
{
	private int startOffset;

	private string rawText;

	public TextAddition(int addStartOffset, string rawText)
	{
		StartOffset = addStartOffset;
		RawText = rawText;
		// A negative offset skips every check, so null text is accepted. Otherwise, for "abc",
		// offsets 0 to 3 pass and 4 throws.
		if (addStartOffset >= 0)
		{
			if (rawText == null)
			{
				throw new ArgumentNullException("rawText");
			}
			if (string.IsNullOrEmpty(rawText) || addStartOffset > rawText.Length)
			{
				throw new ArgumentOutOfRangeException("addStartOffset");
			}
		}
	}

	public int StartOffset
	{
		get
		{
			return startOffset;
		}
		set
		{
			startOffset = value;
		}
	}

	public string RawText
	{
		get
		{
			return rawText;
		}
		set
		{
			rawText = value;
		}
	}
}

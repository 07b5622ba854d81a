/*
 * Adds paragraph buffering. BeginParagraph makes a new buffered logger the forwarding target, so
 * later writes go to it. Its close callback clears the target and, when asked to flush, writes the
 * buffered text at the indent level captured at opening.
 */
using Priravio.Core.logging;
using Priravio.Scripting.Runtime;

internal abstract partial class PriravioLoggerBase
{
	public BufferedPriravioLogger BeginParagraph()
	{
		var state = new ParagraphState();
		state.Owner = this;

		// A set target, from a redirect or an open paragraph, makes this throw.
		if (target != null)
		{
			throw new System.InvalidOperationException("Invalid state");
		}

		state.IndentLevel = indentLevel;
		var paragraph = new BufferedPriravioLogger(state.IndentLevel, state.OnClosed);
		target = paragraph;
		return paragraph;
	}

	[System.Obsolete]
	public BufferedPriravioLogger OpenParagraph(PriravioHook context = null)
	{
		if (target != null)
		{
			throw new System.InvalidOperationException("Invalid state");
		}

		var paragraph = new BufferedPriravioLogger(indentLevel, OnParagraphClosed);
		target = paragraph;
		return paragraph;
	}

	private void OnParagraphClosed(bool flush, System.Text.StringBuilder buffer)
	{
		target = null;

		if (flush)
		{
			// Flushes at the current indentLevel, not at a captured one as ParagraphState.OnClosed
			// does.
			Write(buffer.ToString());
		}
	}

	sealed class ParagraphState
	{
		public PriravioLoggerBase Owner;
		public int IndentLevel;

		internal void OnClosed(bool flush, System.Text.StringBuilder buffer)
		{
			Owner.target = null;

			if (flush)
			{
				Owner.Write(IndentLevel, buffer.ToString());
			}
		}
	}
}

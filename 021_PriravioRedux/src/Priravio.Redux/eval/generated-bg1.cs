using System;
using System.Diagnostics;

namespace Priravio;

[DebuggerDisplay("Metadata = {Metadata}, Payload = {Payload}")]
internal struct ActionEnvelope
{
	public readonly object eval_a;

	public readonly ActionType eval_b;

	public ActionEnvelope(ActionType metadata, object payload)
	{
		this.eval_a = payload ?? throw new ArgumentNullException("payload");
		this.eval_b = metadata;
	}

	public ActionEnvelope(object payload)
	{
		this.eval_a = payload ?? throw new ArgumentNullException("payload");
		this.eval_b = new ActionType(payload.GetType());
	}
}

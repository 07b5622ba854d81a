using System;
using System.Diagnostics;

namespace Priravio;

[DebuggerDisplay("Metadata = {Metadata}, Payload = {Payload}")]
internal struct ActionEnvelope
{
	public readonly object Payload;

	public readonly ActionType Metadata;

	public ActionEnvelope(ActionType metadata, object payload)
	{
		this.Payload = payload ?? throw new ArgumentNullException("payload");
		this.Metadata = metadata;
	}

	public ActionEnvelope(object payload)
	{
		this.Payload = payload ?? throw new ArgumentNullException("payload");
		this.Metadata = new ActionType(payload.GetType());
	}
}

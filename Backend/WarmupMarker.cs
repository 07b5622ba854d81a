/*
 * Publishes a single constant key string; the class exposes no other public members.
 */
using System;
internal class WarmupMarker
{
	public const string Key = "!warmup";

	[NonSerialized]
	private string text;
}

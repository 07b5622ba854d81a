/*
 * Holds two integer constants and a string field excluded from serialization.
 */
using System;

internal class ValueSettings
{
	public const int cMinGridSize = 1;

	public const int DefaultFlag = 5;

	[NonSerialized] private string _text;
}

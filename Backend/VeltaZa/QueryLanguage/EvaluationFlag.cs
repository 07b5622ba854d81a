/*
 * Wraps one mutable boolean in a class, so every holder of the same instance sees each change.
 */
using System;

using VeltaZa.QueryLanguage;


namespace VeltaZa.QueryLanguage
{
	internal class EvaluationFlag
	{
		private bool value;

		[NonSerialized] private string note;

		public bool Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}

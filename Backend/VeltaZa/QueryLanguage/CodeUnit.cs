/*
 * Holds a code builder together with a name and a text. All three are fixed at construction and
 * exposed through read-only properties.
 */
using System;

using VeltaZa.QueryLanguage;


namespace VeltaZa.QueryLanguage
{
	internal class CodeUnit
	{
		private readonly CodeBuilder writer;
		private readonly string name;
		private readonly string text;

		[NonSerialized] private string note;

		public CodeUnit(CodeBuilder writer, string name, string text)
		{
			this.writer = writer;
			this.name = name;
			this.text = text;
		}

		public CodeBuilder Writer
		{
			get { return writer; }
		}
		public string Name
		{
			get { return name; }
		}
		public string Text
		{
			get { return text; }
		}
	}
}

/*
 * Assembly-level attribute holding one string, one integer and one flag, set once at construction,
 * read-only afterwards, and hidden from COM.
 */
using System;
using System.Runtime.InteropServices;
namespace Priravio.Ddd.Domain
{
	[AttributeUsage(AttributeTargets.Assembly)]
	[ComVisible(false)]
	public sealed class DotfuscatorAttribute : Attribute
	{
		/// <summary>
		/// Parameters come in string, int, bool order, which feeds A, C and B respectively.
		/// </summary>
		public DotfuscatorAttribute(string a, int c, bool b)
		{
			this.text = a;
			this.number = c;
			this.flag = b;
		}

		public string A
		{
			get
			{
				return this.text;
			}
		}

		public bool B
		{
			get
			{
				return this.flag;
			}
		}

		public int C
		{
			get
			{
				return this.number;
			}
		}

		private string text;

		private bool flag;

		private int number;
	}
}

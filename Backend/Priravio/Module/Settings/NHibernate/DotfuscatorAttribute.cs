/*
 * Assembly-level attribute that keeps a string, an int and a bool from its constructor and exposes
 * them read-only as A, C and B.
 */
using System;
using System.Runtime.InteropServices;
namespace Priravio.Module.Settings.NHibernate
{
	[AttributeUsage(AttributeTargets.Assembly)]
	[ComVisible(false)]
	public sealed class DotfuscatorAttribute : Attribute
	{
		private string stringValue;

		private bool boolValue;

		private int intValue;

		public string A
		{
			get
			{
				return stringValue;
			}
		}

		public bool B
		{
			get
			{
				return boolValue;
			}
		}

		public int C
		{
			get
			{
				return intValue;
			}
		}

		/// <summary>
		/// Arguments arrive as string, int, bool, so the second argument feeds C and the third
		/// feeds B.
		/// </summary>
		public DotfuscatorAttribute(string a, int c, bool b)
		{
			stringValue = a;
			boolValue = b;
			intValue = c;
		}
	}
}

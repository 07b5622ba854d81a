/*
 * Assembly-level attribute that stores a string, an integer and a boolean given to its constructor
 * and exposes them read-only. Constructor arguments map by letter: a to A, c to C and b to B, not
 * by position.
 */
using System;

#pragma warning disable
namespace VeltaZa
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	[global::System.AttributeUsage(global::System.AttributeTargets.Assembly)]
	public sealed class DotfuscatorAttribute : global::System.Attribute
	{
		private global::System.String text;
			private global::System.Boolean flag;
			private global::System.Int32 number;
		public DotfuscatorAttribute(global::System.String a, global::System.Int32 c, global::System.Boolean b) {
			this.text = a;
			this.number = c;
			this.flag = b;
		}
		public global::System.String A {
			get {
				return this.text;
			}
		}
		public global::System.Boolean B {
			get {
				return this.flag;
			}
		}
		public global::System.Int32 C {
			get {
				return this.number;
			}
		}
	}
}

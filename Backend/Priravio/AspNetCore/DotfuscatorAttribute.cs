/*
 * Declares an assembly-level attribute, hidden from COM, that stores the string, integer and
 * boolean passed to its constructor and exposes them read-only.
 */
using System;

namespace Priravio.AspNetCore
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public sealed class DotfuscatorAttribute : global::System.Attribute
    {
        global::System.String text;
        global::System.Boolean flag;
        global::System.Int32 number;

        public DotfuscatorAttribute(global::System.String a, global::System.Int32 c, global::System.Boolean b)
        {
            // Arguments arrive as string, integer, boolean: c is exposed by C and b by B.
            this.text = a; this.number = c; this.flag = b;
        }
        public global::System.String A { get { return this.text; } }
        public global::System.Boolean B { get { return this.flag; } }
        public global::System.Int32 C { get { return this.number; } }
    }
}

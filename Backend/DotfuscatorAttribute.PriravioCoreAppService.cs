/*
 * Assembly-level attribute holding a string, an integer and a flag given to its constructor,
 * exposed read-only as A, C and B; note the constructor's order is a, c, b.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class DotfuscatorAttribute : Attribute
{
   private string stringValue;

   private bool boolValue;

   private int intValue;

   public string A => stringValue;

   public bool B => boolValue;

   public int C => intValue;

   public DotfuscatorAttribute(string a, int c, bool b)
   {
      stringValue = a;
      intValue = c;
      boolValue = b;
   }
}

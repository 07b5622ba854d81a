using System;
using System.Runtime.InteropServices;

namespace Priravio;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute(string name, int minLength, bool oneWayMapping) : Attribute
{
	public bool OneWayMapping => oneWayMapping;
	public string Name => name;
	public int MinLength => minLength;
}

/*
 * Pairs any object with a long version number, both fixed at construction and exposed through
 * read-only properties.
 */
using System.Diagnostics;

namespace Priravio.Ddd.Domain;

internal class AuditedObjectInfo
{
	public object Value => value;

	public long Version => version;

	/// <summary>
	/// Hidden from debugger views, so only the public properties show these values.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long version;

	public AuditedObjectInfo(object value, long version)
	{
		this.value = value;
		this.version = version;
	}
}

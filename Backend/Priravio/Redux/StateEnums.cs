/*
 * Enums classifying state access, notification and dispatch.
 */
using System;

namespace Priravio.Redux;

internal enum StateAccessKind
{
	Query = 1,
	Command = 2,
}

internal enum NotifyMode
{
	Silent = 0,
	Notify = 1,
}

[Flags]
internal enum DispatchCapabilities
{
	Synchronous = 1,
	Asynchronous = 2,
	/// <summary>
	/// Equals Synchronous | Asynchronous: 1 | 2 = 3.
	/// </summary>
	Both = 3,
}

internal enum DispatchMode : byte
{
	Inline = 0,
	Queued = 1,
}

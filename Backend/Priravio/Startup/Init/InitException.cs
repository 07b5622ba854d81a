/*
 * Exception for a failed component initialization that records the component's name and, when
 * built from a Type, the Type itself. Every constructor ends in the name-based one, which passes
 * the message and inner exception to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Priravio.Startup.Init;

/// <summary>
/// Initialization exception.
/// </summary>
[Serializable]
internal class InitException : Exception {
	/// <summary>
	/// Assigned only by the two Type-based constructors.
	/// </summary>
	public Type Type { get; }
	public string ComponentName { get; }

	/// <summary>
	/// Uses the type's full name as ComponentName.
	/// </summary>
	public InitException(Type type, string message) : this(type.FullName!, message) { Type = type; }

	public InitException(Type type, string message, Exception innerException) : this(type.FullName!, message,
			innerException)
		=> Type = type;

	public InitException(string componentName, string message) : this(componentName, message, null) { }

	public InitException(string componentName, string message, Exception? innerException)
		: base(message, innerException)
		=> ComponentName = componentName;

#pragma warning disable SYSLIB0051
	// ReSharper disable once NotNullMemberIsNotInitialized
	protected InitException(SerializationInfo info, StreamingContext context) : base(info, context) { ComponentName = info.GetString("ComponentName")!; }
#pragma warning restore SYSLIB0051
}

/*
 * Specializes the initialization exception for a component that was used before it was
 * initialized, forwarding each constructor unchanged to the matching base one.
 */
using System;
using System.Runtime.Serialization;

namespace Priravio.Startup.Init;

/// <summary>
/// Component was not initialized.
/// </summary>
internal class NotInitializedException : InitException {
	/// <summary>
	/// Builds the message from the full type name, so a type Foo.Bar yields "Foo.Bar not
	/// initialized".
	/// </summary>
	public NotInitializedException(Type type) : base(type, type.FullName + " not initialized") { }

	public NotInitializedException(Type type, string message) : base(type, message) { }

	public NotInitializedException(Type type, string message, Exception innerException) : base(type, message, innerException) { }

	public NotInitializedException(string componentName, string message) : base(componentName, message) { }

	public NotInitializedException(string componentName, string message, Exception innerException) : base(componentName, message, innerException) { }

#pragma warning disable SYSLIB0051
	/// <summary>
	/// Relies on the base constructor to restore ComponentName.
	/// </summary>
	protected NotInitializedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
#pragma warning restore SYSLIB0051
}

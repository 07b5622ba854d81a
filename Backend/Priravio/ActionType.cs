using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Priravio;

[DebuggerDisplay("Name = {Name}")]
internal readonly struct ActionType(Type type)
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Type _type = type;

	public bool Equals(ActionType other) => this.Type == other.Type;

	public override bool Equals([NotNullWhen(true)] object? obj) => obj is ActionType other && this.Equals(other);

	public override int GetHashCode() => this.Type.GetHashCode();

	public Type Type => this._type;

	public string? Name => this.Type.FullName;

	public bool IsAssignableFrom(Type other) => this.Type.IsAssignableFrom(other);

	public static bool operator ==(ActionType left, ActionType right) => (object)left.Type == (object)right.Type;

	public static bool operator !=(ActionType left, ActionType right) => !((object)left.Type == (object)right.Type);

	public static implicit operator ActionType(Type type) => new ActionType(type);

	public static implicit operator Type(ActionType actionType) => actionType.Type;
}

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
#nullable disable
namespace VeltaZa.QueryLanguage;
/// <summary>
///  Represents a range in text, defined by a starting offset (Begin) and an ending offset (End).
/// </summary>
[Serializable]
internal class Offset : IEquatable<Offset>
{
	private int begin;

	/// <summary>Gets or sets the Begin.</summary>
	public int Begin
	{
		get
		{
			return begin;
		}
		set
		{
			begin = value;
		}
	}

	/// <summary>Gets or sets the End.</summary>
	public int End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	private int end;

	/// <summary>
	/// This field is skipped by serialization, so it is null after a round trip, and Equals,
	/// GetHashCode and Clone all ignore it.
	/// </summary>
	[NonSerialized]
	private string text;

	/// <summary>
	///  Initializes a new instance of the <see cref="T:VeltaZa.QueryLanguage.Offset" /> class.
	/// </summary>
	/// <param name="begin">The begin.</param>
	/// <param name="end">The end.</param>
	public Offset(int begin, int end)
	{
		// Neither constructor checks that begin is at most end, so an inverted or negative range
		// is stored as given.
		Begin = begin;
		End = end;
	}

	/// <summary>Determines whether two offsets are equal.</summary>
	/// <param name="left">The left.</param>
	/// <param name="right">The right.</param>
	/// <returns>True if both offsets are equal; otherwise, False.</returns>
	public static bool operator ==(Offset left, Offset right)
	{
		// Covers two nulls and the same instance; after it, a null left with a non-null right is
		// unequal, and a non-null left defers to Equals.
		if ((object)left == (object)right) return true;
		else if ((object)left == null) return false;
		else return left.Equals(right);
	}

	/// <summary>Determines whether two offsets are not equal.</summary>
	/// <param name="left">The left.</param>
	/// <param name="right">The right.</param>
	/// <returns>True if the offsets are not equal; otherwise, False.</returns>
	public static bool operator !=(Offset left, Offset right) { return !(left == right); }

	/// <summary>Returns the hash code for this instance.</summary>
	/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
	public override int GetHashCode()
	{
		// Must hash the same members Equals compares (type, Begin, End), or equal offsets could
		// land in different hash buckets.
		return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Begin)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(End);
	}

	/// <summary>Returns a string that represents this instance.</summary>
	/// <returns>A string that represents this instance.</returns>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("Offset");
		stringBuilder.Append(" { ");
		// With members present the output is, for example, "Offset { Begin = 3, End = 7 }".
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}

		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	/// <summary>Appends the members to the specified builder.</summary>
	/// <param name="builder">The builder.</param>
	/// <returns>True if members were appended.</returns>
	protected virtual bool PrintMembers(StringBuilder builder)
	{
		// Throws InsufficientExecutionStackException when the stack is nearly exhausted, instead
		// of letting an overridden PrintMembers overflow it.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append("Begin = ");
		builder.Append(Begin);
		builder.Append(", End = ");
		builder.Append(End);
		return true;
	}

	/// <summary>Checks for identity/equality with the provided object.</summary>
	/// <param name="obj">The object to check against.</param>
	/// <returns>True if 'obj' is the same type and has the same value; otherwise, False.</returns>
	public override bool Equals(object obj)
	{
		return Equals(obj as Offset);
	}

	/// <summary>Checks for identity/equality with the provided object.</summary>
	/// <param name="obj">The object to check against.</param>
	/// <returns>True if 'obj' is the same type and has the same value; otherwise, False.</returns>
	public virtual bool Equals(Offset other)
	{
		// Matching EqualityContract keeps a derived instance from ever equaling a base instance
		// with the same Begin and End.
		return (object)this == other || (object)this != null && (object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<int>.Default.Equals(Begin, other.Begin) && EqualityComparer<int>.Default.Equals(End, other.End);
	}

	/// <summary>
	/// Goes through the copy constructor, so only Begin and End carry over.
	/// </summary>
	public virtual Offset Clone()
	{
		return new Offset(this);
	}

	/// <summary>Initializes a new instance of the <see cref="T:VeltaZa.QueryLanguage.Offset" /> class.</summary>
	protected Offset(Offset original)
	{
		Begin = original.Begin;
		End = original.End;
	}

	/// <summary>Initializes a new instance of the <see cref="T:VeltaZa.QueryLanguage.Offset" /> class.</summary>
	public Offset()
	{
	}

	/// <summary>
	/// Subclasses override this with their own type to keep equality type-exact.
	/// </summary>
	protected virtual Type EqualityContract { get { return typeof(Offset); } }

}

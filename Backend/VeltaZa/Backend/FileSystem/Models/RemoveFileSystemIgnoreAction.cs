/*
 * Wraps one ignore record that is marked for removal and gives the wrapper value semantics. Two
 * instances are equal when their EqualityContract matches and their records compare equal by the
 * record type's default equality, and the hash combines the same two parts. ToString prints the
 * form "RemoveFileSystemIgnoreAction { Entity = ... }", and Clone builds a new instance holding
 * the same record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace VeltaZa.Backend.FileSystem.Models;

internal class RemoveFileSystemIgnoreAction : IEquatable<RemoveFileSystemIgnoreAction>
{
    private readonly FileSystemIgnoreRecord _command;

    /// <summary>
    /// Equals compares this value, so an instance never equals one whose EqualityContract differs,
    /// such as a derived type that overrides it.
    /// </summary>
    protected virtual Type EqualityContract => typeof(RemoveFileSystemIgnoreAction);

    /// <summary>
    ///     The specific record to remove.
    /// </summary>
    public FileSystemIgnoreRecord Entity { get => _command; init => _command = value; }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("RemoveFileSystemIgnoreAction");
        stringBuilder.Append(" { ");
        // PrintMembers here always returns true, so a space always comes before the closing brace.
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if printing
        // the record recurses too deeply.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Entity = ");
        builder.Append((object)Entity);
        return true;
    }

    public static bool operator !=(RemoveFileSystemIgnoreAction first, RemoveFileSystemIgnoreAction second)
    {
        return !(first == second);
    }

    public static bool operator ==(RemoveFileSystemIgnoreAction first, RemoveFileSystemIgnoreAction second)
    {
        // The same reference, including both null, counts as equal. A null left side with a
        // non-null right side counts as unequal, and any other pair goes to Equals.
        if ((object)first != second)
        {
            if ((object)first == null)
            {
                return false;
            }

            return first.Equals(second);
        }

        return true;
    }

    public override int GetHashCode()
    {
        // Uses the same two parts that Equals compares, so equal instances always produce equal
        // hashes.
        return EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<FileSystemIgnoreRecord>.Default.GetHashCode(_command);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RemoveFileSystemIgnoreAction);
    }

    public virtual bool Equals(RemoveFileSystemIgnoreAction other)
    {
        if ((object)this != other)
        {
            if ((object)other == null || EqualityContract != other.EqualityContract)
            {
                return false;
            }

            return EqualityComparer<FileSystemIgnoreRecord>.Default.Equals(_command, other._command);
        }

        return true;
    }

    public virtual RemoveFileSystemIgnoreAction Clone()
    {
        return new RemoveFileSystemIgnoreAction(this);
    }

    protected RemoveFileSystemIgnoreAction(RemoveFileSystemIgnoreAction original)
    {
        // Copies only the reference, so the clone and the original share one record object.
        _command = original._command;
    }

    public RemoveFileSystemIgnoreAction()
    {
    }
}

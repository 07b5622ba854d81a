/*
 * Collects log text through two loggers: one that ignores every call, and one that appends
 * indented text to a StringBuilder and passes the whole buffer once to a callback given at
 * construction. Every overload of the buffered logger goes to a Write or WriteLine that takes an
 * indent, using the current nesting level. Indentation turns that level into leading spaces.
 * Indent raises the level, and Flush or Dispose, whichever comes first, sends the text to the
 * callback.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace Priravio.Core.logging;

internal class NullPriravioLogger : IIndentedPriravioLogger
{
    /// <summary>
    /// One shared instance is enough because the class holds no state.
    /// </summary>
    public static readonly NullPriravioLogger Instance = new();
    public void Write(object? data) { }
    public void Write(string message) { }
    public void Write(string message, params object[] data) { }
    public void WriteLine(object? data) { }
    public void WriteLine(string message) { }
    public void WriteLine(string message, params object[] data) { }
    public void Write(int indent, string? message) { }
    public void Write(int indent, string? message, params object[] data) { }
    public void WriteLine(int indent, string? message) { }
    public void WriteLine(int indent, string message, params object[] data) { }
    /// <summary>
    /// Returns a handle that does nothing when disposed, so callers can wrap it in a using block
    /// just as they do with the buffered logger's Indent.
    /// </summary>
    public IDisposable Indent(IPriravioHook? hook = null) => new AnonymousDisposable(() => { });
}

internal class BufferedPriravioLogger : IIndentedPriravioLogger, IDisposable
{
    readonly StringBuilder buffer = new StringBuilder(200);
    /// <summary>
    /// The nesting level used by the overloads that take no indent argument.
    /// </summary>
    Int32 indent;
    readonly Action<Boolean, StringBuilder> emit;
    /// <summary>
    /// Set by the first call to Flush or Dispose, so the buffer reaches the callback at most once.
    /// </summary>
    Boolean emitted = false;
    
    public virtual void Write(Object? data)
    {
        if (data != null)
            Write(indent, data.ToString());
    }
    
    public virtual void Write(String message)
    {
        Write(indent, message);
    }
    
    public virtual void Write(String message, params Object[] data)
    {
        Write(indent, message, data);
    }
    
    public virtual void WriteLine(Object? data)
    {
        if (data != null)
            WriteLine(indent, data.ToString());
    }
    
    public virtual void WriteLine(String message)
    {
        WriteLine(indent, message);
    }
    
    public virtual void WriteLine(String message, params Object[] data)
    {
        WriteLine(indent, message, data);
    }

    public virtual void Write(Int32 indent, String? message)
    {
        if (message == null)
            return;

        // At level zero the prefix is null, and null plus the message is just the message.
        buffer.Append(Indentation.Prefix(indent) + message);
    }
    
    public virtual void Write(Int32 indent, String? message, params Object[] data)
    {
        buffer.Append(Indentation.Prefix(indent));

        // Formatting runs only when arguments are given, so braces in a plain message are not read
        // as placeholders.
        if (data is { Length: > 0 })
            buffer.AppendFormat(message!, data);
        else
            buffer.Append(message);
    }
    
    public virtual void WriteLine(Int32 indent, String? message)
    {
        if (message == null)
            return;

        buffer.AppendLine(Indentation.Prefix(indent) + message);
    }
    
    public virtual void WriteLine(Int32 indent, String message, params Object[] data)
    {
        buffer.Append(Indentation.Prefix(indent));

        buffer.AppendLine(data != null && data.Length > 0
            ? String.Format(message, data)
            : message);
    }
    
    public IDisposable Indent(IPriravioHook? hook = null)
    {
        indent++;
        // Unindent is passed to the returned handle and is the step that lowers the level again.
        return new DisposableAction(Unindent);
    }

    private void Unindent()
    {
        indent--;
    }

    public String GetText()
    {
        return buffer.ToString();
    }

    public override String ToString()
    {
        return buffer.ToString();
    }

    /// <summary>
    /// Passes the caller's suppressEnd to the callback, while Dispose always passes true.
    /// </summary>
    public void Flush(Boolean suppressEnd = true)
    {
        if (emitted)
            return;

        emitted = true;

        emit(suppressEnd, buffer);
    }

    public void Dispose()
    {
        if (emitted)
            return;

        emitted = true;

        emit(true, buffer);
    }

    public BufferedPriravioLogger(Int32 indent, Action<Boolean, StringBuilder> emitMessage)
    {
        this.indent = indent;
        emit = emitMessage;
    }
}

internal class Indentation
{
    /// <summary>
    /// Two spaces per level, so level 3 gives six spaces. Level 0 gives null, which Append and
    /// string concatenation treat as adding nothing.
    /// </summary>
    public static String? Prefix(Int32 indent) =>
        indent != 0
            ? new String(' ', indent * 2)
            : null;
}

using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace Priravio.Core.logging;

internal class NullPriravioLogger : IIndentedPriravioLogger
{
    public static readonly NullPriravioLogger Instance = new();
    public void fv(object? data) { }
    public void fw(string message) { }
    public void fx(string message, params object[] data) { }
    public void eval_fy(object? data) { }
    public void eval_fz(string message) { }
    public void eval_f0(string message, params object[] data) { }
    public void eval_f1(int indent, string? message) { }
    public void eval_f2(int indent, string? message, params object[] data) { }
    public void eval_f3(int indent, string? message) { }
    public void eval_f4(int indent, string message, params object[] data) { }
    public IDisposable eval_f5(IPriravioHook? hook = null) => new AnonymousDisposable(() => { });
}

internal class BufferedPriravioLogger : IIndentedPriravioLogger, IDisposable
{
    readonly StringBuilder buffer = new StringBuilder(200);
    Int32 indent;
    readonly Action<Boolean, StringBuilder> emit;
    Boolean emitted = false;
    
    public virtual void fv(Object? data)
    {
        if (data != null)
            eval_f1(indent, data.ToString());
    }
    
    public virtual void fw(String message)
    {
        eval_f1(indent, message);
    }
    
    public virtual void fx(String message, params Object[] data)
    {
        eval_f2(indent, message, data);
    }
    
    public virtual void eval_fy(Object? data)
    {
        if (data != null)
            eval_f3(indent, data.ToString());
    }
    
    public virtual void eval_fz(String message)
    {
        eval_f3(indent, message);
    }
    
    public virtual void eval_f0(String message, params Object[] data)
    {
        eval_f4(indent, message, data);
    }

    public virtual void eval_f1(Int32 indent, String? message)
    {
        if (message == null)
            return;

        buffer.Append(Indentation.Prefix(indent) + message);
    }
    
    public virtual void eval_f2(Int32 indent, String? message, params Object[] data)
    {
        buffer.Append(Indentation.Prefix(indent));

        if (data is { Length: > 0 })
            buffer.AppendFormat(message!, data);
        else
            buffer.Append(message);
    }
    
    public virtual void eval_f3(Int32 indent, String? message)
    {
        if (message == null)
            return;

        buffer.AppendLine(Indentation.Prefix(indent) + message);
    }
    
    public virtual void eval_f4(Int32 indent, String message, params Object[] data)
    {
        buffer.Append(Indentation.Prefix(indent));

        buffer.AppendLine(data != null && data.Length > 0
            ? String.Format(message, data)
            : message);
    }
    
    public IDisposable eval_f5(IPriravioHook? hook = null)
    {
        indent++;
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
    public static String? Prefix(Int32 indent) =>
        indent != 0
            ? new String(' ', indent * 2)
            : null;
}

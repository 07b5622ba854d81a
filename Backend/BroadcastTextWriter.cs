/*
 * Duplicates every text operation onto two underlying writers, so a single TextWriter handle can
 * feed two destinations at once. Each override passes its arguments unchanged to the first writer
 * and then to the second, in that order. The asynchronous forms await the first call before
 * starting the second. Closing, flushing and disposing also pass through to both writers, so the
 * broadcaster controls their lifetimes. Encoding, FormatProvider and NewLine come from the first
 * writer only.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>Broadcaster for writers.</summary>
/// <remarks>
/// Use this to redirect the output of one TextWriter to multiple TextWriters.
/// </remarks>
internal class BroadcastTextWriter : TextWriter
{
    /// <summary>
    /// Receives every call first, and its Encoding, FormatProvider and NewLine also stand for the
    /// broadcaster as a whole.
    /// </summary>
    private TextWriter _first;
    /// <summary>
    /// Receives every call only after the first writer has finished it, so if the first writer
    /// throws, the second never sees that output.
    /// </summary>
    private TextWriter _second;

    /// <summary>
    /// Neither writer is checked for null, so a null argument only shows up later as a
    /// NullReferenceException on the first forwarded call.
    /// </summary>
    public BroadcastTextWriter(TextWriter first, TextWriter second)
    {
        _first = first;
        _second = second;
    }

    /// <summary>
    /// FormatProvider does not return the provider handed to the base constructor, because that
    /// property is overridden to report the first writer's provider.
    /// </summary>
    public BroadcastTextWriter(IFormatProvider formatProvider, TextWriter first, TextWriter second) : base(formatProvider)
    {
        _first = first;
        _second = second;
    }

    /// <summary>
    /// Closes both targets, so neither writer should be used afterwards; if the first Close throws,
    /// the second writer stays open.
    /// </summary>
    public override void Close()
    {
        _first.Close();
        _second.Close();
    }

    /// <summary>
    /// Disposes both writers whatever the value of disposing, so calling Dispose() on the
    /// broadcaster releases both targets.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        _first.Dispose();
        _second.Dispose();
    }

    /// <summary>
    /// The second writer is disposed only after the first writer's disposal has completed.
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        await _first.DisposeAsync();
        await _second.DisposeAsync();
    }

    /// <summary>
    /// Flushes in order, so buffered data reaches the first destination before the second.
    /// </summary>
    public override void Flush()
    {
        _first.Flush();
        _second.Flush();
    }

    public override async Task FlushAsync()
    {
        await _first.FlushAsync();
        await _second.FlushAsync();
    }

    public override void Write(bool value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(char value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(char[] buffer)
    {
        _first.Write(buffer);
        _second.Write(buffer);
    }

    /// <summary>
    /// The index and count pass through untouched and each target applies its own range checks, so
    /// an invalid range throws from the first writer before anything reaches the second.
    /// </summary>
    public override void Write(char[] buffer, int index, int count)
    {
        _first.Write(buffer, index, count);
        _second.Write(buffer, index, count);
    }

    public override void Write(decimal value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(double value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(int value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(long value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    /// <summary>
    /// Each target turns the object into text on its own, so the object's ToString (or IFormattable
    /// formatting) runs twice, once per writer.
    /// </summary>
    public override void Write(object value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(ReadOnlySpan<char> buffer)
    {
        _first.Write(buffer);
        _second.Write(buffer);
    }

    public override void Write(float value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(string value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    /// <summary>
    /// Each writer does its own formatting with its own FormatProvider, so two targets with
    /// different cultures can render the same argument differently, for example 1.5 as "1.5" in one
    /// and "1,5" in the other.
    /// </summary>
    public override void Write(string format, object arg0)
    {
        _first.Write(format, arg0);
        _second.Write(format, arg0);
    }

    public override void Write(string format, object arg0, object arg1)
    {
        _first.Write(format, arg0, arg1);
        _second.Write(format, arg0, arg1);
    }

    public override void Write(string format, object arg0, object arg1, object arg2)
    {
        _first.Write(format, arg0, arg1, arg2);
        _second.Write(format, arg0, arg1, arg2);
    }

    public override void Write(string format, params object[] arg)
    {
        _first.Write(format, arg);
        _second.Write(format, arg);
    }

    public override void Write(StringBuilder value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(uint value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override void Write(ulong value)
    {
        _first.Write(value);
        _second.Write(value);
    }

    public override async Task WriteAsync(char value)
    {
        await _first.WriteAsync(value);
        await _second.WriteAsync(value);
    }

    public override async Task WriteAsync(char[] buffer, int index, int count)
    {
        await _first.WriteAsync(buffer, index, count);
        await _second.WriteAsync(buffer, index, count);
    }

    /// <summary>
    /// Both calls get the same token; if the first write ends in cancellation, the exception
    /// propagates and the second write is not attempted.
    /// </summary>
    public override async Task WriteAsync(ReadOnlyMemory<char> buffer,
        CancellationToken cancellationToken = new CancellationToken())
    {
        await _first.WriteAsync(buffer, cancellationToken);
        await _second.WriteAsync(buffer, cancellationToken);
    }

    public override async Task WriteAsync(string value)
    {
        await _first.WriteAsync(value);
        await _second.WriteAsync(value);
    }

    public override async Task WriteAsync(StringBuilder value, CancellationToken cancellationToken = new CancellationToken())
    {
        await _first.WriteAsync(value, cancellationToken);
        await _second.WriteAsync(value, cancellationToken);
    }

    /// <summary>
    /// Each target writes its own NewLine string, and the two can differ because the NewLine setter
    /// below changes only the first writer.
    /// </summary>
    public override void WriteLine()
    {
        _first.WriteLine();
        _second.WriteLine();
    }

    public override void WriteLine(bool value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(char value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(char[] buffer)
    {
        _first.WriteLine(buffer);
        _second.WriteLine(buffer);
    }

    public override void WriteLine(char[] buffer, int index, int count)
    {
        _first.WriteLine(buffer, index, count);
        _second.WriteLine(buffer, index, count);
    }

    public override void WriteLine(decimal value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(double value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(int value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(long value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(object value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(ReadOnlySpan<char> buffer)
    {
        _first.WriteLine(buffer);
        _second.WriteLine(buffer);
    }

    public override void WriteLine(float value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(string value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(string format, object arg0)
    {
        _first.WriteLine(format, arg0);
        _second.WriteLine(format, arg0);
    }

    public override void WriteLine(string format, object arg0, object arg1)
    {
        _first.WriteLine(format, arg0, arg1);
        _second.WriteLine(format, arg0, arg1);
    }

    public override void WriteLine(string format, object arg0, object arg1, object arg2)
    {
        _first.WriteLine(format, arg0, arg1, arg2);
        _second.WriteLine(format, arg0, arg1, arg2);
    }

    public override void WriteLine(string format, params object[] arg)
    {
        _first.WriteLine(format, arg);
        _second.WriteLine(format, arg);
    }

    public override void WriteLine(StringBuilder value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(uint value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    public override void WriteLine(ulong value)
    {
        _first.WriteLine(value);
        _second.WriteLine(value);
    }

    /// <summary>
    /// Like every async override here, this awaits the first writer before starting the second, so
    /// the two targets are never written at the same time.
    /// </summary>
    public override async Task WriteLineAsync()
    {
        await _first.WriteLineAsync();
        await _second.WriteLineAsync();
    }

    public override async Task WriteLineAsync(char value)
    {
        await _first.WriteLineAsync(value);
        await _second.WriteLineAsync(value);
    }

    public override async Task WriteLineAsync(char[] buffer, int index, int count)
    {
        await _first.WriteLineAsync(buffer, index, count);
        await _second.WriteLineAsync(buffer, index, count);
    }

    public override async Task WriteLineAsync(ReadOnlyMemory<char> buffer,
        CancellationToken cancellationToken = new CancellationToken())
    {
        await _first.WriteLineAsync(buffer, cancellationToken);
        await _second.WriteLineAsync(buffer, cancellationToken);
    }

    public override async Task WriteLineAsync(string value)
    {
        await _first.WriteLineAsync(value);
        await _second.WriteLineAsync(value);
    }

    public override async Task WriteLineAsync(StringBuilder value, CancellationToken cancellationToken = new CancellationToken())
    {
        await _first.WriteLineAsync(value, cancellationToken);
        await _second.WriteLineAsync(value, cancellationToken);
    }

    /// <summary>
    /// Reports the first writer's encoding even if the second writer encodes differently.
    /// </summary>
    public override Encoding Encoding => _first.Encoding;

    public override IFormatProvider FormatProvider => _first.FormatProvider;

    /// <summary>
    /// Setting this changes only the first writer's line terminator; the second keeps its own, so
    /// WriteLine output can end differently on the two targets.
    /// </summary>
    public override string NewLine
    {
        get => _first.NewLine;
        set => _first.NewLine = value;
    }
}

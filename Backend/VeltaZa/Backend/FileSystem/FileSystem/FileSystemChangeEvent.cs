/*
 * Carries one change notification, either as a single payload or as a non-empty list of payloads,
 * together with a change mode and an optional context. The single-payload form rejects a null
 * payload and never has a completion source. The list form rejects a null or empty list and may
 * carry a TaskCompletionSource. GetFirstPayload gives callers one payload whichever form was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.FileSystem;

[System.Diagnostics.DebuggerDisplay("Payload = {Payload}, Mode = {Mode}")]
internal struct FileSystemChangeEvent<TPayload>
{
    public TPayload Payload;
    public IList<TPayload>? Payloads;
    public FileSystemChangeContext? Context;

    public FileSystemChangeEvent(FileSystemChangeMode mode, TPayload payload,
        FileSystemChangeContext? context = null)
    {
        Payloads = null;
        Completion = null;
        Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        Mode = mode;
        Context = context;
    }

    public FileSystemChangeEvent(FileSystemChangeMode mode, IList<TPayload> payloads,
        TaskCompletionSource? completion = null, FileSystemChangeContext? context = null)
    {
        // The list form leaves Payload at its default, so GetFirstPayload falls through to the
        // list when TPayload is a reference type.
        Payload = default!;

        if (payloads == null || payloads.Count <= 0)
        {
            throw new ArgumentException("payloads should not empty", nameof(payloads));
        }

        Payloads = payloads;
        Mode = mode;
        Completion = completion;
        Context = context;
    }

    public FileSystemChangeMode Mode { get; }

    public TaskCompletionSource? Completion { get; }

    /// <summary>
    /// Returns Payload when it is non-null, otherwise the first entry of Payloads, which the list
    /// constructor guarantees has at least one item.
    /// </summary>
    public TPayload GetFirstPayload()
    {
        return Payload ?? Payloads!.First();
    }
}

/*
 * Groups a trace object and an exception into one mutable record.
 */
using System;
using Priravio.Diagnostics.Trace;

namespace DrasaTec.Backend.Application.Host;

internal class TaskErrorAuditLog
{
    public TraceObject TraceObject { get; set; }

    public Exception Exception { get; set; }
}

using System;

/// <summary>The removal of a source from the index failed (dispatched to the sources' store).</summary>
internal class FailRemoveFileSystemSourceAction(gh_eval_axl source, Exception error)
{
    public gh_eval_axl eval_d() => source;

    public Exception eval_c() => error;
}

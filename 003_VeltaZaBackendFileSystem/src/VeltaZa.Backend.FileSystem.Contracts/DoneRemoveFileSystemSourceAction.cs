using System;

/// <summary>The removal of a source from the index ended (dispatched to the sources' store); <see cref="eval_c"/> is set when it failed.</summary>
internal class DoneRemoveFileSystemSourceAction(gh_eval_axl source, Exception error = null)
{
    public gh_eval_axl eval_d() => source;

    public Exception eval_c() => error;
}

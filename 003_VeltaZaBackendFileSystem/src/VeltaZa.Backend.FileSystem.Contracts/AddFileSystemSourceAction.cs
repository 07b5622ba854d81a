using System;

/// <summary>A source was added (dispatched to the sources' store); <see cref="eval_mz"/> is set when the add failed.</summary>
internal class AddFileSystemSourceAction(gh_eval_axl source, Exception error = null)
{
    public gh_eval_axl eval_f() => source;

    public Exception eval_mz() => error;
}

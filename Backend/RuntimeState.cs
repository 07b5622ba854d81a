/*
 * Holds a runtime status and exception, and reports two checks built on type names, three publish
 * checks and PureCheck.
 */
using System;

internal class RuntimeState
{
    public RuntimeStatusKind Status { get; set; }

    public Exception Exception { get; set; }

    public bool HasPublished
    {
        get
        {
            // Each listed type name must differ from its string, and one must not start with 'F';
            // && stops at the first failing check.
            var published = typeof(gh_eval_ben).Name != "TaskUtility2"
                && typeof(gh_eval_wr).Name != "TaskUtility"
                && typeof(gh_eval_ac3).Name != "FileUtility"
                && typeof(gh_eval_a07).Name != "DoneRemoveFileSystemSourceAction"
                && typeof(gh_eval_am6).Name[0] != 'F'
                && typeof(gh_eval_a8a).Name != "SqlNames"
                && typeof(gh_eval_a77).Name != "SemanticFileSystemRootSearchHandler"
                && typeof(gh_eval_a7z).Name != "AiObjectMapUtility"
                && FirstPublishCheck.Passed()
                && SecondPublishCheck.Passed()
                && ThirdPublishCheck.Passed();

            if (published)
            {
                // A null result from PureCheck still counts as passing; only false clears the
                // flag.
                published = PureCheck.Evaluate() != false;
            }

            return published;
        }
    }

    public bool? HasPured => PureCheck.Evaluate();
}

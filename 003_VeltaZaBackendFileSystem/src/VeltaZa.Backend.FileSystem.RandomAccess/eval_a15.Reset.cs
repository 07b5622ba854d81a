using System;

internal partial struct gh_eval_a15
{
    /// <summary>Clears the matches kept for the previous line.</summary>
    public unsafe void a()
    {
        if (eval_c != null)
        {
            new Span<gh_eval_p4>(eval_c, eval_b).Clear();
        }
    }
}

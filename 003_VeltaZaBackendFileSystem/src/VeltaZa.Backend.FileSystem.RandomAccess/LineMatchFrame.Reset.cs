using System;

internal partial struct LineMatchFrame
{
    /// <summary>Clears the matches kept for the previous line.</summary>
    public unsafe void a()
    {
        if (eval_c != null)
        {
            new Span<LineMatch>(eval_c, eval_b).Clear();
        }
    }
}

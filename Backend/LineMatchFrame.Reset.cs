using System;

internal partial struct LineMatchFrame
{
    /// <summary>Clears the matches kept for the previous line.</summary>
    public unsafe void Clear()
    {
        if (Matches != null)
        {
            new Span<LineMatch>(Matches, Capacity).Clear();
        }
    }
}

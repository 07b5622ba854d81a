internal partial struct LineMatchFrame
{
    public int PatternLength;

    public readonly int Capacity;

    public unsafe readonly LineMatch* Matches;

    public unsafe readonly LineMatch* PreviousMatches;

    /// <summary>
    /// Starts a frame with no previous matches, so PreviousMatches is null.
    /// </summary>
    public unsafe LineMatchFrame(int A_0, LineMatch* A_1, int A_2)
    {
        PatternLength = A_2;
        Capacity = A_0;
        Matches = A_1;
        PreviousMatches = null;
    }

    /// <summary>
    /// Chains onto A_2: its Matches become PreviousMatches here and its PatternLength carries over,
    /// while A_0 and A_1 are new.
    /// </summary>
    public unsafe LineMatchFrame(int A_0, LineMatch* A_1, scoped in LineMatchFrame A_2)
    {
        Capacity = A_0;
        Matches = A_1;
        PreviousMatches = A_2.Matches;
        PatternLength = A_2.PatternLength;
    }
}

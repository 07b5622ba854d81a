/// <summary>
/// Inherited along several paths, but one Reset implementation satisfies them all.
/// </summary>
internal interface IResettable
{
    /// <summary>
    /// Reset Variables to not used after class used with DI
    /// </summary>
    int Reset();
}

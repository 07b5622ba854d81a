namespace Priravio.Globalization;

/// <summary>
/// A request being served, in the culture its texts are to be shown in.
/// </summary>
internal interface IRequestContext
{
    Culture Culture { get; }
}

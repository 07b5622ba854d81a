using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>Display text of a task (<c>TaskName</c>).</summary>
internal static class LocalText
{
    public static TaskName Of(string text) => TaskName.FromShortName(text);
}

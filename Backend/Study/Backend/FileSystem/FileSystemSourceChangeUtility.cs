/*
 * Decides whether a file-system change touches a given evidence resource, and asserts that a
 * source transition agrees with a change. IsAffected matches by Id, while AssertSourceChange
 * compares with Equals.
 */
using Priravio.Diagnostics;

namespace Study.Backend.FileSystem;

internal static class FileSystemSourceChangeUtility
{
    public static bool IsAffected(FileSystemSourceChangeEntry change, IEvidenceResource source)
    {
        // When a transition is present, change.Source is ignored, and a match by Id on either side
        // counts.
        if (change.Transition is { } transition)
        {
            if (transition.FromSource?.Id == source.Id)
            {
                return true;
            }

            if (transition.ToSource?.Id == source.Id)
            {
                return true;
            }

            return false;
        }

        return change.Source is not null && change.Source.Id == source.Id;
    }

    public static void AssertSourceChange(SourceTransition sources, IEvidenceResource source, IFileSystemSourceChange change, SourceLocator sourceLocator)
    {
        Assertion.Assert(change.NewPath != null);
        var toSource = sources.ToSource;
        var fromSource = sources.FromSource;
        // No destination means the change leaves this source.
        if (toSource is null)
        {
            Assertion.Assert(fromSource != null);
            Assertion.Assert(Equals(fromSource, source));
            return;
        }

        // Moves between two sources return without further checks.
        if (fromSource is not null)
        {
            return;
        }

        Assertion.Assert(toSource != null);
        Assertion.Assert(Equals(toSource, source));
        // The locator must resolve the new path back to this same source.
        Assertion.Assert(sourceLocator.GetSource(change.NewPath) is { } s && Equals(s, source));
    }
}

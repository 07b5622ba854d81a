/*
 * Holds three separate clause sets for a file search, one each for the name, the parent directory
 * and the content.
 */
using System.Diagnostics;

namespace Lucene.Net.QueryParsers.Classic;

[DebuggerDisplay("Name = {Name}, Parent = {Directory}, Content = {Content}")]
internal class FileSearchClauses
{
    public readonly ClauseSet Name;

    public readonly ClauseSet Directory;

    public readonly ClauseSet Content;

    public FileSearchClauses(ClauseSet name, ClauseSet directory, ClauseSet content)
    {
        Name = name;
        Directory = directory;
        Content = content;
    }
}

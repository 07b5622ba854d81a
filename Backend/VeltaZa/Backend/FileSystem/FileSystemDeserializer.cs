/*
 * Adapts a base deserializer to file-system architecture commands. When a command or a single
 * commander finishes loading, it resolves a source id and, if one is found, passes it to the
 * source translator. Linking merges commanders drawn from the perception store into the host's
 * linked set. Registered command states are held by graph key until flush applies their
 * refinements and empties the map. A separate routine merges source indexes into a scratch index
 * and breaks into an attached debugger whenever an entry's id term is missing from a lookup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Startup;
using VeltaZa.Core.Command;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemDeserializer(
    CommanderHost<ArchitectureCommand<FileSystemArchitecture, FileSystemNode>, FileSystemCommander> commander,
    FileSystemRepository repository,
    ISearchCoordinator coordinator, ILogger logger, string path, FileSystemWorkspace workspace, FileSystemIndexer indexer,
    BlockingCollection<PendingCommand<ArchitectureCommand<FileSystemArchitecture, FileSystemNode>>> pendingCommandQueue, IStatistic parserStatistic, SourceTranslator translator, IMacroMemory macroMemory, IPerceptionStore perceptionStore, ArchivoCatalog archives, IRepresentationMemory representationMemory)
    : BaseDeserializer<ArchitectureCommand<FileSystemArchitecture, FileSystemNode>, FileSystemCommander, FileSystemRepository>(commander, repository, coordinator, logger, path, workspace, indexer,
        pendingCommandQueue,
        parserStatistic)
{

    /// <summary>
    /// Keeps primary-constructor parameters as fields. The translator, macro memory, perception
    /// store, archive catalog and representation memory are not passed to the base constructor, so
    /// they are reachable only through these fields.
    /// </summary>
    private readonly FileSystemIndexer subindexer = indexer;
    private readonly SourceTranslator subTranslator = translator;
    private readonly IMacroMemory submacroMemory = macroMemory;
    private readonly ILogger subLogger = logger;
    private readonly FileSystemWorkspace subWorkspace = workspace;
    private readonly IPerceptionStore subPerceptionStore = perceptionStore;
    private ArchivoCatalog subArchives = archives;
    private readonly IRepresentationMemory subRepresentationMemory = representationMemory;

    /// <summary>
    /// Pending command states keyed by graph key. Register fills it and async_flush drains it.
    /// </summary>
    private readonly Dictionary<int, CommandState<FileSystemArchitecture, FileSystemNode>> everything_command_state = new();

    public void Register(CommandState<FileSystemArchitecture, FileSystemNode> command)
    {
        // The indexer assignment overwrites, so registering a second state with the same graph key
        // replaces the first.
        everything_command_state[command.get_graph().get_key()] = command;
    }


    /// <summary>
    /// With no tracked entry, the command's architecture gives Name for a directory and Path for a
    /// file. Otherwise a file uses the entry path, and a directory takes the first non-null of the
    /// entry's architecture name, the node's architecture name, or the path's last segment; an
    /// entry at "a/b/c" with no names yields "c".
    /// </summary>
    protected override string get_entry_name(ArchitectureCommand<FileSystemArchitecture, FileSystemNode> e, bool isdir)
    {
        var entry = e.Tracker.get_entry();
        if (entry == null)
        {
            return isdir ? e.Architecture.Name : e.Architecture.Path;
        }

        if (!isdir)
        {
            return entry.Path;
        }

        return entry.Architecture?.Name
               ?? entry.Node.get_architecture()?.Name
               ?? Path.GetFileName(entry.Path);
    }

    protected override bool get_should_skip(ArchitectureCommand<FileSystemArchitecture, FileSystemNode> entry, out int skip_until_index)
    {
        // Zero or negative GlossaryIndex means no skip, but the out value is still set to it.
        skip_until_index = entry.GlossaryIndex;
        return skip_until_index > 0;
    }

    protected override void note(BackendDownloadState pending_command, string line)
    {
        base.note(pending_command, line);
    }

    protected override void on_command_loaded(BackendDownloadState pending_command, string name, ArchitectureCommand<FileSystemArchitecture, FileSystemNode> command)
    {
        base.on_command_loaded(pending_command, name, command);
        // The base handler runs before translation, so translation sees whatever state the base
        // sets up.
        this.translate_source(pending_command, name, command);
    }

    protected override void on_commander_loaded(BackendDownloadState pending_command, string name, FileSystemCommander linked_commander)
    {
        base.on_commander_loaded(pending_command, name, linked_commander);
        this.translate_source(pending_command, name, linked_commander);
    }

    /// <summary>
    /// Uses the architecture's own SourceId first, then an archive found by its path; with neither,
    /// nothing is translated.
    /// </summary>
    private void translate_source(BackendDownloadState pending_command, string name, FileSystemCommander linked_commander)
    {
        var arch = linked_commander.Context.Architecture;
        var desiredId = arch.SourceId ?? subArchives.find(arch.Path, false)?.Id;
        if (desiredId == null)
        {
            return;
        }

        subTranslator.translate(subWorkspace, desiredId, name, in pending_command, arch, false);
    }

    private void translate_source(BackendDownloadState pending_command, string name, ArchitectureCommand<FileSystemArchitecture, FileSystemNode> command)
    {
        var entry = command.Tracker.get_entry();
        // Falls back to looking up the command architecture's path, not the entry's, when the
        // entry gives no SourceId.
        var desiredId = entry?.Architecture?.SourceId
                        ?? subArchives.find(command.Architecture.Path, false)?.Id;
        if (desiredId == null)
        {
            return;
        }

        subTranslator.translate(subWorkspace, desiredId, name, in pending_command, entry?.Architecture ?? command.Architecture, false);
    }

    protected override void on_commanders_loaded(
        BackendDownloadState pending_command,
        string name,
        FileSystemCommander[] linked_commanders)
    {
        base.on_commanders_loaded(pending_command, name, linked_commanders);

        // Translation runs only when exactly one commander is linked; zero or several skip it.
        if (linked_commanders.Length != 1)
        {
            return;
        }

        this.translate_source(pending_command, name, linked_commanders[0]);
    }

    /// <summary>
    /// Merges all source directories into a scratch index. Each source entry that has an
    /// architecture has its id term checked in the merged index, the source's own index, the target
    /// and the indexer. A miss breaks into an attached debugger, and nothing else is reported.
    /// </summary>
    private void verify_merged_index(IndexStore target, LinkedCommander<FileSystemCommander>[] sources)
    {
        using var targetReader = DirectoryReader.Open(target.get_writer(), false);
        using var targetLookup = new IndexLookup(targetReader, subLogger);
        using var scheduler = new CommitScheduler(new ThrottledCommitPolicy(new CommitThreshold(100000, TimeSpan.FromMinutes(1))), null);
        using var scratch = ScratchIndex.open(subindexer.get_scratch_directory(), scheduler);

        foreach (var source in sources)
        {
            // Reads each source's Index property before AddIndexes uses their directories; the
            // value itself is discarded.
            _ = source.Commander.Index;
        }

        var writer = scratch.get_writer();
        writer.AddIndexes(sources.Select(_ => _.Commander.Directory).ToArray());
        using var mergedLookup = new IndexLookup(DirectoryReader.Open(scratch.get_writer(), false), subLogger);

        foreach (var source in sources)
        {
            var sourceCommander = source.Commander;
            using var sourceReader = DirectoryReader.Open(sourceCommander.Index.get_writer(), false);
            using var sourceLookup = new IndexLookup(sourceReader, subLogger);

            // get_entries() is called again for the bound and for each element, once per
            // iteration.
            for (var index = 0; index < sourceCommander.get_entries().Count; index++)
            {
                var entry = sourceCommander.get_entries()[index];
                if (entry.Architecture == null)
                {
                    continue;
                }

                var architecture = entry.Architecture;
                var term = subindexer.Fields.id_term(architecture.Id);

                var merged = mergedLookup.find(term);
                if (!merged.HasValue && Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                var own = sourceLookup.find(term);
                if (!own.HasValue)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    // An entry missing from its own source index skips the target and indexer
                    // checks.
                    continue;
                }

                var hit = targetLookup.find(term);
                if (!hit.HasValue && Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                // Reuses hit for a lookup through the indexer by id rather than through the target
                // reader.
                hit = subindexer.find(architecture.Id);
                if (!hit.HasValue && Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }
    }

    /// <summary>
    /// Prefers the entry's Owner, then the node's architecture, and builds an id term from it.
    /// Without either, it builds a term on the "Path" field from the node descriptor's path.
    /// </summary>
    private static Term build_term(FileSystemIndexer indexer, FileSystemEntry entry)
    {
        var architecture = entry.Owner ?? entry.Node.get_architecture();
        if (architecture == null)
        {
            return new Term("Path", entry.Node.get_descriptor().Path);
        }

        return indexer.Fields.id_term(architecture.Id);
    }

    private static bool is_same_archivo(Archivo left, Archivo right)
    {
        return ArchivoIdentity.same(left, right);
    }

    protected override Task<CommanderHost<ArchitectureCommand<FileSystemArchitecture, FileSystemNode>, FileSystemCommander>> async_link(
        CommanderHost<ArchitectureCommand<FileSystemArchitecture, FileSystemNode>, FileSystemCommander> host)
    {
        // Runs synchronously. Commanders selected from every perception-store item are combined
        // with the host's current links, and a completed task is returned.
        var linked = CommanderSets.combine<FileSystemCommander>(FileSystemCommanders.select(subPerceptionStore.get_all()), host.get_linked());
        host.set_linked(linked);
        return Task.FromResult(host);
    }

    protected override async Task async_flush()
    {
        // Refinements are awaited one at a time, state by state, in dictionary enumeration order.
        foreach (var state in everything_command_state.Values)
        {
            foreach (var refinement in state.get_refinements())
            {
                await refinement.async_apply(state.get_context(), state.get_graph());
            }
        }

        // Reached only if every refinement completes. If one throws, all states stay registered.
        everything_command_state.Clear();
    }

    /// <summary>
    /// Instance shortcut that supplies this deserializer's indexer to the static overload.
    /// </summary>
    private Term build_term(FileSystemEntry entry)
    {
        return build_term(subindexer, entry);
    }
}

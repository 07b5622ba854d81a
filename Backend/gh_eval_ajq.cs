/*
 * Serves files by combining a physical root provider with one physical provider per workspace,
 * exposed under the virtual '/__SOURCE__/{workspace id}' prefix. Paths without that prefix, or
 * whose id matches no workspace, go to the root provider, and listing the bare prefix yields one
 * entry per workspace. The workspace providers are seeded from the global state's workspaces in
 * the callback given to InitWaitFor, then grown and shrunk by queued WorkspaceAdded and
 * WorkspaceRemoved events.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.FileProviders.Internal;
using Microsoft.Extensions.Primitives;

internal class WorkspaceFileProvider : IFileProvider
{
    private readonly StateAccessor<GlobalState> globalAccessor;
    private readonly PhysicalFileProvider rootProvider;
    /// <summary>
    /// Not readonly because initialization and removal replace the whole bag, since ConcurrentBag
    /// cannot remove a chosen item; additions append in place.
    /// </summary>
    private ConcurrentBag<WorkspaceProvider> workspaceDirectories = new ConcurrentBag<WorkspaceProvider>();

    /// <summary>
    /// The trailing slash means '/__SOURCE__' alone does not match and falls to the root provider.
    /// </summary>
    private const string SourceDir = "/__SOURCE__/";

    public WorkspaceFileProvider(StateAccessor<GlobalState> globalAccessor, PhysicalFileProvider rootProvider)
    {
        this.globalAccessor = globalAccessor;
        this.rootProvider = rootProvider;

        globalAccessor.InitWaitFor(OnInitialized);

        ((EventAccessor)globalAccessor).QueueTask<WorkspaceAdded>(Add);

        ((EventAccessor)globalAccessor).QueueTask<WorkspaceRemoved>(Remove);
    }

    private void OnInitialized(object? sender, GlobalState state) => workspaceDirectories = new ConcurrentBag<WorkspaceProvider>(state.GetWorkspaces().Select(w => Map(w)));

    public IDirectoryContents GetDirectoryContents(string subpath)
    {
        WorkspaceProvider? provider;
        string workspacePath;

        if (string.IsNullOrEmpty(subpath) || !subpath.StartsWith(SourceDir))
        {
            // path points to a static file '{root}/css'
            return rootProvider.GetDirectoryContents(subpath);
        }

        // Workspaces appear as directory entries named by their id.
        if (subpath.Length == SourceDir.Length)
        {
            // path was '/__SOURCE__/'...
            return new EnumerableDirectoryContents(workspaceDirectories.Select(w => new SourceFileInfo
            {
                InWorkspace = true,
                IsSource = true,
                Name = Map(w),
                WorkspacePath = w.Workspace.Directory
            }));
        }

        // path is prefixed with '/__SOURCE__/'...
        provider = TryMatchWorkspace(subpath);
        // An unknown id reaches the root provider with the full prefixed path.
        if (provider == null)
        {
            return rootProvider.GetDirectoryContents(subpath);
        }

        // For id "ab", "/__SOURCE__/ab/src" loses 12 + 2 characters, leaving "/src";
        // "/__SOURCE__/ab" leaves "".
        workspacePath = Map(subpath, provider);

        // path may contain a subfolder, we check that it exists in the workspace...
        string workspaceDirectory = string.IsNullOrEmpty(workspacePath) || UnifiedPath.IsRoot(workspacePath)
            ? provider.Workspace.Directory
            : Path.Combine(provider.Workspace.Directory, UnifiedPath.ToNative(UnifiedPath.Normalize(workspacePath)));
        // Checked on disk first so a missing subfolder yields the not-found singleton.
        if (!Directory.Exists(workspaceDirectory))
        {
            return NotFoundDirectoryContents.Singleton;
        }

        return provider.FileProvider.GetDirectoryContents(workspacePath);
    }

    private static string Map(string subPath, WorkspaceProvider provider) => subPath[(SourceDir.Length + Map(provider).Length)..];
    private static string Map(WorkspaceProvider w) => w.Workspace.Id;

    public IFileInfo GetFileInfo(string subpath)
    {
        if (TryMatchWorkspace(subpath) is { } provider)
        {
            return provider.FileProvider.GetFileInfo(Map(subpath, provider));
        }

        // otherwise path is for a static file '/css/*.css'
        return rootProvider.GetFileInfo(subpath);
    }

    /// <summary>
    /// The first workspace in bag order whose id prefixes the path is used.
    /// </summary>
    private WorkspaceProvider? TryMatchWorkspace(string subpath) => workspaceDirectories.FirstOrDefault(provider => subpath.StartsWith(SourceDir + Map(provider)));

    /// <summary>
    /// Only the root provider is watched, so workspace files produce no change notifications.
    /// </summary>
    public IChangeToken Watch(string filter) => rootProvider.Watch(filter);

    private void Add(WorkspaceAdded added) => workspaceDirectories.Add(Map(added.GetWorkspace()));
    /// <summary>
    /// Each workspace gets its own PhysicalFileProvider rooted at its directory.
    /// </summary>
    private static WorkspaceProvider Map(Workspace ws) => new WorkspaceProvider(new PhysicalFileProvider(ws.Directory), ws);

    /// <summary>
    /// Every entry sharing the removed id is dropped, duplicates included.
    /// </summary>
    private void Remove(WorkspaceRemoved removed) => workspaceDirectories = new ConcurrentBag<WorkspaceProvider>(workspaceDirectories.Where(w => w.Workspace.Id != removed.GetWorkspace().Id));

    /// <summary>
    /// The display string reads the private SourceId and Directory properties.
    /// </summary>
    [DebuggerDisplay("SourceId = {SourceId}, Directory = {Directory}")]
    private class WorkspaceProvider(IFileProvider fileProvider, Workspace workspace)
    {
        public IFileProvider FileProvider = fileProvider;
        public Workspace Workspace = workspace;

        private string SourceId => Workspace.Id;
        private string Directory => Workspace.Directory;
    }
}

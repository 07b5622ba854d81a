/*
 * Runs the file system feature's startup by asking the startup store service to initialize a fixed
 * sequence of state types, one after another. Handle awaits each _RequestInitAsync call before
 * starting the next, so each state's initialization completes before the following one begins.
 * Each call writes a debug log line with the state type's full name and a short description, then
 * passes the request's Source and this handler's type to InitAsync. The class is registered as an
 * IStoreInitHandler through the ExposeServices attribute.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitState;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitRequest
{
    [ExposeServices(typeof(IStoreInitHandler))]
    internal class FileSystemFeatureInitHandler: IStoreInitHandler<FileSystemInitRequest>
    {
        #region Properties
        /// <summary>
        /// Writes the debug line that comes before each state initialization.
        /// </summary>
        private readonly ILogger<FileSystemFeatureInitHandler> _logger;
        /// <summary>
        /// Receives every InitAsync call made by this handler.
        /// </summary>
        private readonly IStartUpStoreService _startUpStoreService;
        #endregion

        #region Constructor
        public FileSystemFeatureInitHandler(IStartUpStoreService startUpStoreService, 
            ILogger<FileSystemFeatureInitHandler> logger)
        {
            _startUpStoreService = startUpStoreService;
            _logger = logger;
        }
        #endregion

        #region Methods

        public async Task Handle(FileSystemInitRequest request)
        {
            // Follow setup order to get feature working.
            await _RequestInitAsync<SourceState>(request, "source state");
            // Every step is awaited in turn, so if one InitAsync call throws, the states listed
            // after it are not initialized.
            await _RequestInitAsync<FetchAggregateState>(request, "fetch aggregate state");
            await _RequestInitAsync<NtfsState>(request, "ntfs state");
            await _RequestInitAsync<VolumeState>(request, "volume state");
            await _RequestInitAsync<IndexingState>(request, "indexing state");
            await _RequestInitAsync<IndexSetupState>(request, "index setup state");
            await _RequestInitAsync<ChangeState>(request, "change state");
            await _RequestInitAsync<PredefinedFilterState>(request, "predefined filter state");
            await _RequestInitAsync<SearchQueryServiceState>(request, "search query service state");
            await _RequestInitAsync<SearchRootIndexLifecycleState>(request, "search root index lifecycle state");
            await _RequestInitAsync<SearchControllerState>(request, "search controller state");
            await _RequestInitAsync<TreeWatchState>(request, "tree watch state");
            // Document preview is the last state initialized, after tree watch and every other
            // state above it.
            await _RequestInitAsync<DocumentPreviewState>(request, "document preview state");
        }

        /// <summary>
        /// Send request to redux store to initialize the specified type.
        /// </summary>
        /// <typeparam name="T">Class state to be initialized by redux store.</typeparam>
        /// <param name="handlerRequest">Parent request that called this generic method.</param>
        /// <param name="initReason">Description string for reason of current init requestd is made.</param>
        private async Task _RequestInitAsync<T>(FileSystemInitRequest handlerRequest, string initReason) where T: class, new()
        {
            // The log entry records the type's full name, so states with the same short name in
            // different namespaces can still be told apart.
            _logger.LogDebug("Startup store init request {StateType} Reason:{Reason}", typeof(T).FullName, initReason);
            // Every state receives the same Source from the parent request, and the caller type is
            // always this handler rather than the concrete state.
            await _startUpStoreService.InitAsync<T>(handlerRequest.Source, typeof(FileSystemFeatureInitHandler));
        }

        #endregion
    }
}

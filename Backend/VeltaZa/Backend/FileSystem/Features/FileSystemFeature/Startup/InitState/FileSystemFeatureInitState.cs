/*
 * Describes the file system feature's startup state. It wraps a ReduxInitState named with
 * FileSystemFeatureInitRequest's constant and builds an InitStateDescriptor from that state when
 * the descriptor is first requested.
 */
using VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitRequest;
using VeltaZa.Backend.Startup.InitStates;

namespace VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitState
{
    internal class FileSystemFeatureInitState: BaseInitState<FileSystemFeatureInitState>
    {
        #region Properties
        /// <summary>
        /// Created with the object and never replaced, so the InitState property always returns
        /// this same instance.
        /// </summary>
        private readonly ReduxInitState _initState = new ReduxInitState(name: FileSystemFeatureInitRequest.InitRequestTypeString);

        private FileSystemFeatureInitChildState? _featureInitChildState;

        private InitStateDescriptor? _descriptor;

        public ReduxInitState InitState => _initState;
        #endregion

        #region Constructor
        public FileSystemFeatureInitState(FileSystemFeatureInitChildState featureInitChildState)
        {
            _featureInitChildState = featureInitChildState;
        }
        #endregion

        #region Methods

        public InitStateDescriptor GetDescriptor()
        {
            // The descriptor is built on the first call and cached. Later calls return the same
            // instance, which already has the Feature flag set.
            if (_descriptor is null)
            {
                var descriptor = new InitStateDescriptor(InitState);
                // This flag marks the descriptor as belonging to a feature-level state.
                descriptor.SetFlags(InitStateFlags.Feature);
                _descriptor = descriptor;
            }

            return _descriptor;
        }

        #endregion
    }
}

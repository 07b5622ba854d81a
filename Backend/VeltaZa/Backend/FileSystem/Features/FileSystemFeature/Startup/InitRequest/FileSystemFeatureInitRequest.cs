/*
 * Holds the name string that FileSystemFeatureInitState gives to its ReduxInitState.
 */
namespace VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitRequest
{
    internal class FileSystemFeatureInitRequest
    {
        #region Constants
        public const string InitRequestTypeString = "FileSystemFeature";
        #endregion
    }
}

/*
 * Holds constants for the change-scan background service: a debug flag and a lease key.
 */
namespace Study.Backend.FileSystem.Configs
{
    internal class ChangeScanBgService
    {
        /** 常量   */
        public const bool Debug = false;

        public const string LeaseKey = "ChangeScan";
    }
}

/*
 * Resolves module and extension folders under the resource root, and holds the folder and image
 * names used for self-checks.
 */
using System.IO;

namespace VeltaZa.Common
{
    internal class ModulePaths
    {
        public string BasePath => ResourcePaths.ResourceRoot;

        public NamedValue CreateRoot() => new(BasePath);

        /// <summary>
        /// The two recognition modules always report as available without touching the disk; any
        /// other name is available only if its folder exists.
        /// </summary>
        public bool IsModuleAvailable(string name) => name switch
        {
            "ImageRecognition" => true,
            "FaceRecognition" => true,
            _ => Directory.Exists(GetPath(name)),
        };
        /// <summary>
        /// Extensions are looked up in an "Extensions" subfolder under the root, one folder for
        /// each extension name.
        /// </summary>
        public bool IsExtensionInstalled(string name) => Directory.Exists(GetPath("Extensions", name));
        public string GetPath(string name) => ResourcePaths.GetPath(name);
        public string GetPath(params string[] parts) => ResourcePaths.GetPath(parts);
    }

    /// <summary>
    /// 自检常量
    /// </summary>
    internal class SelfCheckConstants
    {
        /// <summary>
        /// 自检文件夹名
        /// </summary>
        public const string FolderName = "SelfCheckFiles";
        /// <summary>
        /// 自检图片名
        /// </summary>
        public const string ImageName = "TestImage1.png";
    }
}

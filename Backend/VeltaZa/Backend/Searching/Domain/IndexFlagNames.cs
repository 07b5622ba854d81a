/*
 * Constant flag names for the index: Ocr and ChildFile.
 */
namespace VeltaZa.Backend.Searching.Domain
{
    internal class IndexFlagNames
    {
        public const string Ocr = "Ocr";

        public const string ChildFile = "ChildFile";
    }

}

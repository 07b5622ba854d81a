/*
 * Holds numeric error codes; a missing file is -1000.
 */
namespace VeltaZa.ContentExtract;
internal class ErrorCodes
{
    public const int FileNotExists = -1000;
}

/*
 * Exposes one internal integer constant, Value, set to 2.
 */
namespace VeltaZa.Backend.FileSystem;

internal class Defaults
{
    public const int Value = 2;
}

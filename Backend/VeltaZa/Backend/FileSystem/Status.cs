/*
 * Holds NotFound as 404, the HTTP status code for a missing resource.
 */
namespace VeltaZa.Backend.FileSystem;

public class Status
{
    public const int NotFound = 404;
}

namespace VeltaZa.Configuration;

internal class FileSystemConfiguration
{
}

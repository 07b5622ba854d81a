using System.IO;

namespace VeltaZa.Backend.Application.Startup;

internal class DirectoryPath
{
    public DirectoryPath(string path)
    {
        Path = System.IO.Path.GetFullPath(path);
    }

    public string Path { get; }

    public bool Exists => Directory.Exists(Path);

    public string PathWithSlash => Path.EndsWith(System.IO.Path.DirectorySeparatorChar) ? Path : Path + System.IO.Path.DirectorySeparatorChar;

    public override string ToString() => Path;
}

#nullable enable

using System;
using Azi2_Backend_v2_ExternalDependencies;

/// <summary>
/// The files of one volume index version in its directory: main records, names, paths, full and acronym pinyin lines.
/// </summary>
class VolumeIndexFiles : IDisposable
{
    private readonly string _directory;

    public readonly MainBlockFile Main;

    public readonly NameBlockFile Names;

    public readonly NameBlockFile? Paths;

    public readonly LineBlockFile PinyinFull;

    public readonly MetaBlockFile PinyinAcronym;

    public VolumeIndexFiles(string directory, MainBlockFile main, NameBlockFile name, NameBlockFile? path, LineBlockFile pinyinFull, MetaBlockFile pinyinAcronym)
    {
        _directory = directory;
        Main = main;
        Names = name;
        Paths = path;
        PinyinFull = pinyinFull;
        PinyinAcronym = pinyinAcronym;
    }

    public string GetDirectory() => _directory;

    public void Dispose()
    {
        Main.Dispose();
        Names.Dispose();
        Paths?.Dispose();
        PinyinFull.Dispose();
        PinyinAcronym.Dispose();
    }
}

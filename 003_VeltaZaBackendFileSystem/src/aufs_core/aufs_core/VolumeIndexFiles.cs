#nullable enable

using System;
using Azi2_Backend_v2_ExternalDependencies;

/// <summary>
/// The files of one volume index version in its directory: main records, names, paths, full and acronym pinyin lines.
/// </summary>
class VolumeIndexFiles : IDisposable
{
    private readonly string _directory;

    public readonly MainBlockFile a;

    public readonly NameBlockFile b;

    public readonly NameBlockFile? c;

    public readonly LineBlockFile eval_d;

    public readonly MetaBlockFile eval_e;

    public VolumeIndexFiles(string directory, MainBlockFile main, NameBlockFile name, NameBlockFile? path, LineBlockFile pinyinFull, MetaBlockFile pinyinAcronym)
    {
        _directory = directory;
        a = main;
        b = name;
        c = path;
        eval_d = pinyinFull;
        eval_e = pinyinAcronym;
    }

    public string eval_b() => _directory;

    public void Dispose()
    {
        a.Dispose();
        b.Dispose();
        c?.Dispose();
        eval_d.Dispose();
        eval_e.Dispose();
    }
}

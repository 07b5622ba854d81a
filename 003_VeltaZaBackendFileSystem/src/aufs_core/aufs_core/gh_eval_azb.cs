#nullable enable

using System;
using Azi2_Backend_v2_ExternalDependencies;

/// <summary>
/// The files of one volume index version in its directory: main records, names, paths, full and acronym pinyin lines.
/// </summary>
class gh_eval_azb : IDisposable
{
    private readonly string _directory;

    public readonly gh_eval_ay6 a;

    public readonly gh_eval_azj b;

    public readonly gh_eval_azj? c;

    public readonly gh_eval_azh eval_d;

    public readonly MetaBlockFile eval_e;

    public gh_eval_azb(string directory, gh_eval_ay6 main, gh_eval_azj name, gh_eval_azj? path, gh_eval_azh pinyinFull, MetaBlockFile pinyinAcronym)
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

using System;
using System.Runtime.CompilerServices;

internal class gh_eval_a16
{
    private readonly gh_eval_a13 _resolver;

    public gh_eval_a15 b;

    public gh_eval_a15 eval_c;

    public gh_eval_a15 eval_d;

    private string _fullPath;

    private gh_eval_a2a _entry;

    [NonSerialized]
    private string _cachedText;

    public gh_eval_a16(gh_eval_a13 resolver, gh_eval_a15 first, gh_eval_a15 second, gh_eval_a15 third)
    {
        _resolver = resolver;
        b = first;
        eval_c = second;
        eval_d = third;
    }

    public string eval_a()
    {
        string path = _fullPath;
        if (path == null)
        {
            _fullPath = path = _resolver.eval_a(in _entry);
        }
        return path;
    }

    public void a(gh_eval_a2a entry)
    {
        _entry = entry;
        _fullPath = null;
        Reset(ref b);
        Reset(ref eval_c);
        Reset(ref eval_d);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Reset(ref gh_eval_a15 cursor)
    {
        cursor.a();
    }
}

using System;

namespace VeltaZa;

internal class StartupPair
{
    public gh_eval_cl Primary;

    public gh_eval_dl Secondary;

    [NonSerialized]
    private string _reserved;

    public StartupPair(gh_eval_cl primary, gh_eval_dl secondary)
    {
        Primary = primary;
        Secondary = secondary;
    }
}

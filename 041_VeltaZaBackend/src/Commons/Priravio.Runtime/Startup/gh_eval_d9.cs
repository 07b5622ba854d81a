using System;

namespace VeltaZa;

internal class StartupPair
{
    [System.Text.Json.Serialization.JsonInclude]
    public gh_eval_cl a;

    [System.Text.Json.Serialization.JsonInclude]
    public gh_eval_dl b;

    [NonSerialized]
    private string _reserved;

    public StartupPair(gh_eval_cl primary, gh_eval_dl secondary)
    {
        a = primary;
        b = secondary;
    }
}

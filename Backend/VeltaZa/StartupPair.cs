using System;
using VeltaZa.Clients;

namespace VeltaZa;

internal class StartupPair
{
    [System.Text.Json.Serialization.JsonInclude]
    public gh_eval_cl a;

    [System.Text.Json.Serialization.JsonInclude]
    public UserInfo b;

    [NonSerialized]
    private string _reserved;

    public StartupPair(gh_eval_cl primary, UserInfo secondary)
    {
        a = primary;
        b = secondary;
    }
}

/*
 * Holds a settable static current context with a name, integer id and AppDomain, and passes named
 * data values through to that domain.
 */
using System;

namespace Priravio.Core;

internal class ApplicationDomainContext {
    public static ApplicationDomainContext? Current {
        get => field;
        set;
    }

    public string? Name {
        get => field;
        set;
    }

    public int Id {
        get => field;
        set;
    }

    public AppDomain? Domain {
        get => field;
        set;
    }

    public static void Initialize() {
    }

    /// <summary>
    /// Domain must be assigned before calling; the null-forgiving operator only silences the
    /// compiler, so a null Domain throws NullReferenceException.
    /// </summary>
    public void SetData(string name, object? value) => Domain!.SetData(name, value);
}

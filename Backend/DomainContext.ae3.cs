/*
 * Keeps one process-wide current context, plus a name, id and AppDomain per instance, all read and
 * written through plain accessor pairs. SetData forwards a key/value pair to whichever AppDomain
 * was last stored.
 */
#nullable enable
using System;

internal class DomainContext
{
    static DomainContext current;

    string name;
    int id;
    AppDomain domain;

    public static DomainContext GetCurrent() => current;

    public static void SetCurrent(DomainContext value) => current = value;

    public string GetName() => name;

    public void SetName(string value) => name = value;

    public int GetId() => id;

    public void SetId(int value) => id = value;

    public AppDomain GetDomain() => domain;

    public void SetDomain(AppDomain value) => domain = value;

    public static void Initialize()
    {
    }

    /// <summary>
    /// SetDomain must have run first: if the stored domain is null, this call throws
    /// NullReferenceException.
    /// </summary>
    public void SetData(string key, object value) => GetDomain().SetData(key, value);

}

/*
 * Mutable record of a subscription's id, title, type, two timestamps and tag, which
 * SubscriptionStore uses as the JSON form it maps to and from Subscription.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

internal sealed class SubscriptionData
    {
        private string _id;
        private string _title;
        private string _type;
        private DateTime _create;
        private DateTime _edit;
        private string _tag;

    /// <summary>
    /// System.Text.Json uses this parameterless constructor to create an instance, then sets each
    /// public property from the stored file.
    /// </summary>
    public SubscriptionData()
    {

    }
    public SubscriptionData(string id, string title, string type, DateTime create, DateTime edit, string tag)
    {
        Id = id;
        Title = title;
        Type = type;
        Create = create;
        Edit = edit;
        Tag = tag;
    }

    public string Id
    {
        get => _id;
        set => _id = value;
    }

    public string Title
    {
        get => _title;
        set => _title = value;
    }
    public string Type
    {
        get => _type;
        set => _type = value;
    }
    public DateTime Create
    {
        get => _create;
        set => _create = value;
    }
    public DateTime Edit
    {
        get => _edit;
        set => _edit = value;
    }
    public string Tag
    {
        get => _tag;
        set => _tag = value;
    }
}

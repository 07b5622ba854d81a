using System;

namespace VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// Names the list of search engine sources a request's property takes its values from.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal class DynamicSearchSourceAttribute : Attribute
{
    public DynamicSearchSourceAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

/*
 * Gathers ModelError entries in insertion order. Helper overloads wrap a bare exception or message
 * in a new ModelError before adding it.
 */
using System.Collections.ObjectModel;

namespace Priravio.Components.ModelBinding;

[Serializable]
internal class ModelErrorCollection : Collection<ModelError>
{
    public ModelErrorCollection()
    {
    }

    public ModelErrorCollection(IEnumerable<ModelError> collection)
    {
        AddRange(collection);
    }

    /// <summary>
    /// Adds each item in enumeration order through the base Add, so duplicates are kept. The
    /// enumerator is disposed when the loop ends.
    /// </summary>
    public void AddRange(IEnumerable<ModelError> collection)
    {
        using var enumerator = collection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var modelError = enumerator.Current;
            Add(modelError);
        }
    }


    public void Add(Exception exception)
    {
        Add(new ModelError(exception));
    }

    public void Add(string errorMessage)
    {
        Add(new ModelError(errorMessage));
    }
}

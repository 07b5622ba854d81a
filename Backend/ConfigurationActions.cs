/*
 * Ordered list of configuration actions for a T; Apply runs each action in the order it was added.
 */
using System;
using System.Collections.Generic;

internal class ConfigurationActions<T> : List<Action<T>>
{
    public void Apply(T target)
    {
        foreach (var action in this)
        {
            action(target);
        }
    }

    public T Create()
    {
        // Create needs a public parameterless constructor, or Activator throws.
        T result = Activator.CreateInstance<T>();
        Apply(result);
        return result;
    }
}

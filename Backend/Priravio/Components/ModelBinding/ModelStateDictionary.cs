namespace Priravio.Components.ModelBinding;

/// <summary>
/// Model validation errors, grouped by the key (property name) they belong to.
/// </summary>
[Serializable]
internal class ModelStateDictionary : Dictionary<string, ModelErrorCollection>
{
    /// <summary>No key has an error.</summary>
    public bool IsValid => Values.All(errors => errors.Count == 0);

    public void AddModelError(string key, Exception exception)
    {
        GetOrAddErrors(key).Add(exception);
    }

    public void AddModelError(string key, string errorMessage)
    {
        GetOrAddErrors(key).Add(errorMessage);
    }

    private ModelErrorCollection GetOrAddErrors(string key)
    {
        if (!TryGetValue(key, out var errors))
        {
            errors = new ModelErrorCollection();
            this[key] = errors;
        }
        return errors;
    }
}

using System.Reflection;

namespace VeltaZa.AI;

/// <summary>
/// A tagging model (TagModel): one of the models a search source tags its images or faces with (ModelTypes), and the
/// key of a predictor model in a predictor pool: the name of the predictor's assembly (its extension), when known, and
/// the model's name.
/// <see cref="GetKey"/> is its text: <c>&lt;assembly&gt;/&lt;model&gt;</c>, or the model's name alone.
/// </summary>
public readonly record struct TagModel(string? Assembly, string Model)
{
    /// <summary>The key of a model named without its assembly.</summary>
    public static TagModel Create(string modelName)
    {
        return new TagModel(null, modelName);
    }

    /// <summary>The key of a model of the predictors in <paramref name="assembly"/>.</summary>
    public static TagModel Create(Assembly assembly, string modelName)
    {
        return new TagModel(assembly.GetName().Name, modelName);
    }

    public string GetKey()
    {
        return Assembly == null ? Model : Assembly + "/" + Model;
    }

    public override string ToString()
    {
        return GetKey();
    }
}

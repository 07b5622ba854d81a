using System.Reflection;

/// <summary>
/// The key of a predictor model: the name of the predictor's assembly (its extension), when known, and the model's name.
/// <see cref="eval_a"/> is its text: <c>&lt;assembly&gt;/&lt;model&gt;</c>, or the model's name alone.
/// </summary>
internal readonly record struct gh_eval_am5(string? Assembly, string Model)
{
    /// <summary>The key of a model named without its assembly.</summary>
    public static gh_eval_am5 b(string modelName)
    {
        return new gh_eval_am5(null, modelName);
    }

    /// <summary>The key of a model of the predictors in <paramref name="assembly"/>.</summary>
    public static gh_eval_am5 b(Assembly assembly, string modelName)
    {
        return new gh_eval_am5(assembly.GetName().Name, modelName);
    }

    public string eval_a()
    {
        return Assembly == null ? Model : Assembly + "/" + Model;
    }

    public override string ToString()
    {
        return eval_a();
    }
}

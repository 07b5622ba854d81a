/// <summary>
/// Holds a changeable pairing of a gh_eval_bax model with a gh_eval_baw source, plus a name that
/// stays null until a caller sets it.
/// </summary>
internal class ModelBinding
{
    private gh_eval_baw _source;

    private string _name;

    private gh_eval_bax _model;

    public ModelBinding(gh_eval_bax model, gh_eval_baw source)
    {
        Model = model;
        Source = source;
    }

    public gh_eval_baw Source
    {
        get => _source;
        set => _source = value;
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public gh_eval_bax Model
    {
        get => _model;
        set => _model = value;
    }
}

namespace Priravio.Core
{
    /// <summary>
    /// Holds a value of type <typeparamref name="T"/>.
    /// </summary>
    internal interface gh_eval_yo<T> : gh_eval_yp
    {
    }
}

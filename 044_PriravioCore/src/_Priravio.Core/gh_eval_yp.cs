namespace Priravio.Core
{
    /// <summary>
    /// Holds a value that can be read and replaced without knowing its type.
    /// </summary>
    internal interface gh_eval_yp
    {
        /// <summary>Gets the held value.</summary>
        object a();

        /// <summary>Replaces the held value.</summary>
        void a(object value);
    }
}

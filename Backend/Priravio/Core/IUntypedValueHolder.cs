namespace Priravio.Core
{
    /// <summary>
    /// Holds a value that can be read and replaced without knowing its type.
    /// </summary>
    internal interface IUntypedValueHolder
    {
        /// <summary>Gets the held value.</summary>
        object a();

        /// <summary>Replaces the held value.</summary>
        void a(object value);
    }
}

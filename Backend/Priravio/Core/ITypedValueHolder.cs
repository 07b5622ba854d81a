namespace Priravio.Core
{
    /// <summary>
    /// Holds a value of type <typeparamref name="T"/>.
    /// </summary>
    internal interface ITypedValueHolder<T> : IUntypedValueHolder
    {
    }
}

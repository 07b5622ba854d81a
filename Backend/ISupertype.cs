/// <summary>
/// Marks a type <typeparamref name="T"/> as a supertype: a type whose values can be selected in a <see cref="SelectionMap{T}"/>.
/// </summary>
internal interface ISupertype<T> where T : ISupertype<T>
{
}

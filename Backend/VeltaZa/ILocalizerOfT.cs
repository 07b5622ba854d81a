namespace VeltaZa;

/// <summary>The texts of a class in the user's language (<see cref="Localizer{T}"/>).</summary>
interface ILocalizer<T>
{
	string Text(string format, params object[] arguments);
}

namespace Priravio.Globalization;

/// <summary>
/// Base of the translated texts.
/// </summary>
internal abstract class Text
{
}

/// <summary>
/// Shared constants: a '|' separator character and a default flag of false.
/// </summary>
internal class PinyinConstants
{
	public const char Separator = '|';

	public const bool DefaultFlag = false;
}

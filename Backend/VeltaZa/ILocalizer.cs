/*
 * Localization contract with current and fallback language settings and number formatting.
 */
namespace VeltaZa;

interface ILocalizer
{
	string CurrentLanguage { get; set; }

	string FallbackLanguage { get; set; }

	string FormatNumber(string format, double value);
}

/*
 * Declares how sort keys, contains filters, their parameters, and date-time and string type
 * statements are translated.
 */
namespace Priravio.Data {
    internal interface IDbExceptionHandlingStrategy {
        string TranslateSortBy(string sortBy);
        string TranslateContainsStatement(string sortBy);
        string TranslateContainsParam(string s);
        string GetDateTimeTypeStatement(string s);
        string GetStringTypeStatement(string s);
    }
}

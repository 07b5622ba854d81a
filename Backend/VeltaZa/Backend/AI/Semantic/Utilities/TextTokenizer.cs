/*
 * Splits text into tokens. It rejects null, puts spaces around each character in the Unicode
 * OtherLetter category, splits on spaces and optionally lowercases each word. It then removes
 * nonspacing marks after FormD decomposition and cuts each word so that every punctuation
 * character becomes its own token. For example, "Café, ok" gives "Cafe", ",", "ok". Prepare and
 * Clean return their input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Text;
namespace VeltaZa.Backend.AI.Semantic.Utilities;

class TextTokenizer{private static readonly Regex PunctuationRegex;
public static string[] Tokenize(string text,bool lowerCase=false){if(text==null)throw new System.ArgumentNullException("text");text=Prepare(text);text=Clean(text);text=SeparateIdeographs(text);string[]words=SplitWords(text);var tokens=new List<string>();foreach(var word in words){string token=word;if(lowerCase){token=word.ToLower();}
tokens.AddRange(SplitOnPunctuation(RemoveDiacritics(token)));}
// Joining on spaces and splitting again returns a flat array with no empty entries.
return SplitWords(string.Join(" ",tokens));}
private static string RemoveDiacritics(string text){var normalized=text.Normalize(NormalizationForm.FormD);var builder=new StringBuilder();foreach(char ch in normalized){if(CharUnicodeInfo.GetUnicodeCategory(ch)!=UnicodeCategory.NonSpacingMark)builder.Append(ch);}
return builder.ToString();}
/// <summary>
/// Emits each punctuation character as a token by itself and each run of other characters as one
/// token, so "a.b" yields "a", ".", "b". An empty string yields nothing.
/// </summary>
private static IEnumerable<string> SplitOnPunctuation(string text){int start=0;while(start<text.Length){string first=text[start].ToString();if(PunctuationRegex.IsMatch(first)){yield return first;start++;}else{int end=start+1;while(end<text.Length&&!PunctuationRegex.IsMatch(text[end].ToString()))end++;yield return text.Substring(start,end-start);start=end;}}}
/// <summary>
/// OtherLetter characters have no case, such as CJK ideographs. Spacing them out makes each one a
/// separate word for SplitWords.
/// </summary>
private static string SeparateIdeographs(string text){var builder=new StringBuilder();foreach(char ch in text){if(CharUnicodeInfo.GetUnicodeCategory(ch)==UnicodeCategory.OtherLetter){builder.Append(" ");builder.Append(ch);builder.Append(" ");}else{builder.Append(ch);}}
return builder.ToString();}
private static string Clean(string text){return text;}
private static string[] SplitWords(string text){return text.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);}
private static string Prepare(string text){return text;}
/// <summary>
/// \p{P} matches any Unicode punctuation category. The regex is built once and tested one character
/// at a time.
/// </summary>
static TextTokenizer(){PunctuationRegex=new Regex(@"\p{P}",RegexOptions.Compiled);}
}

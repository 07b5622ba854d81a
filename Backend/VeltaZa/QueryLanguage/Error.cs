/*
 * Builds C# script text for string tests on a query parameter, and turns script compilation
 * failures back into errors tied to query tokens. CreateError matches each diagnostic's span to a
 * writer block so its message can cite the source token. The string helpers escape the search
 * text, pick a comparison mode and append the call to a CodeBuilder under a token.
 */
using Antlr4.Runtime;

using Microsoft.CodeAnalysis.Scripting;

using Priravio.Linq;

namespace VeltaZa.QueryLanguage;

internal class ScriptHelper {
	/// <summary>
	/// Every generated string call is written against this identifier, so the script must declare
	/// its parameter with this name.
	/// </summary>
	public const string ParameterName = "p1";

	public static QueryTransformException CreateError(CodeUnit context, CompilationErrorException exception) {
		var blocks = context.Writer.Blocks;
		QueryTransformError[] errors = exception.Diagnostics.Select(diagnostic => new {
			diagnostic = diagnostic,
			location = diagnostic.Location
		}).Select(item => new {
			item = item,
			block = blocks.FirstOrDefault(block => block.OutputRange.Begin <= item.location.SourceSpan.Start && block.OutputRange.End >= item.location.SourceSpan.End)
		}).Select(item => new QueryTransformError(item.item.diagnostic.GetMessage(), item.block)).ToArray();
		IEnumerable<string> messages = errors.Select(error => error.TransformToken != null
			? $"({error.TransformToken.SourceRange.Begin},{error.TransformToken.SourceRange.End}) '{error.TransformToken.Token.Text}' 语法不正确,{error.Message}"
			: error.Message);
		return new QueryTransformException(string.Join(", ", messages), exception, errors);
	}
	public static void AppendCode(CodeBuilder builder, IToken token, char code) {
		AppendCode(builder, token, code.ToString());
	}
	public static void AppendCode(CodeBuilder builder, IToken token, string code) {
		builder.Append(token, code);
	}
	public static void AppendContains(CodeBuilder builder, IToken token, string text) {
		AppendCode(builder, token, Contains(token, text));
	}
	/// <summary>
	/// The token is not used; only the text shapes the call.
	/// </summary>
	public static string Contains(IToken token, string text) => Contains(text);
	public static string Contains(string text) => CallStringMethod("Contains", text);
	public static string Contains(string text, StringComparison comparison) => CallStringMethod("Contains", text, comparison);
	public static void AppendStartsWith(CodeBuilder builder, IToken token, string text) {
		AppendCode(builder, token, StartsWith(token, text));
	}
	public static string StartsWith(IToken token, string text) => StartsWith(text);
	public static string StartsWith(string text) => CallStringMethod("StartsWith", text);
	public static string StartsWith(string text, StringComparison comparison) => CallStringMethod("StartsWith", text, comparison);
	/// <summary>
	/// OrdinalIgnoreCase is chosen only when gh_eval_agc.ContainsAsciiLetter returns true for the
	/// text; otherwise Ordinal.
	/// </summary>
	public static string CallStringMethod(string method, string text) => CallStringMethod(method, text, gh_eval_agc.ContainsAsciiLetter(in text) ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
	public static string CallStringMethod(string method, string text, StringComparison comparison) {
		string str = Escape(text);
		// A one-character Contains uses a char literal: text "a" gives
		// p1.Contains('a',System.StringComparison.OrdinalIgnoreCase). An escaped quote is two
		// characters and falls through to the string form.
		if (str.Length == 1 && method == "Contains") {
			return $@"{ParameterName}.{method}('{str}',System.StringComparison.{comparison})";
		}
		return $@"{ParameterName}.{method}(""{str}"",System.StringComparison.{comparison})";
	}
	/// <summary>
	/// Backslashes are doubled first so the backslashes added by the later replacements are not
	/// doubled again.
	/// </summary>
	public static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	public static IDisposable BeginScope(CodeBuilder builder, IToken token) => builder.BeginBlock(token);
}

/// <summary>
/// Holds a read-only label paired with an arbitrary value.
/// </summary>
internal class LabeledValue {
	public LabeledValue(string label, object value) {
		Label = label;
		Value = value;
	}
	public string Label { get; }
	public object Value { get; }
}

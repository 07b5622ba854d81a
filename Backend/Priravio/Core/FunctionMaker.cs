/*
 * Holds a function name, a statement template and an optional pattern template as settable
 * strings, and reports one of them as the algorithm text. GetAlgorithm picks the first of pattern,
 * statement and name that is neither null nor empty.
 */
using System.Text.RegularExpressions;

namespace Priravio.Core;

internal class FunctionMaker : IEnumDescriptor
{
	private string patternTemplate;

	private string functionName;

	private string statementTemplate;

	public FunctionMaker(string functionName, string statementTemplate)
    {
		FunctionName = functionName;
		StatementTemplate = statementTemplate;
	}

	/// <summary>
	/// Only this constructor sets PatternTemplate; the two-argument one leaves it null, so
	/// GetAlgorithm goes on to StatementTemplate.
	/// </summary>
	public FunctionMaker(string functionName, string statementTemplate, string regularExpression)
    {
		FunctionName = functionName;
		StatementTemplate = statementTemplate;
		PatternTemplate = regularExpression;
	}

	/// <summary>
	///     パターンテンプレートを表す文字列を取得または指定します。
	/// </summary>
	/// <value>
	///     パターンテンプレートを表す文字列。
	/// </value>
	/// <seealso cref="Regex.Replace(System.String,System.String)" />
	public string PatternTemplate
	{
		get
		{
			return this.patternTemplate;
		}
		set
		{
			this.patternTemplate = value;
		}
	}

	/// <summary>
	///     アルゴリズム関数名を表す文字列を取得または指定します。
	/// </summary>
	/// <value>
	///     アルゴリズム関数名を表す文字列。
	/// </value>
	/// <seealso cref="System.Reflection.MethodInfo.Name" />
	public string FunctionName
	{
		get
		{
			return this.functionName;
		}
		set
		{
			this.functionName = value;
		}
	}

	/// <summary>
	///     実行文のテンプレートを表す文字列を取得または指定します。
	/// </summary>
	/// <value>
	///     実行文のテンプレートを表す文字列。
	/// </value>
	public string StatementTemplate
	{
		get
		{
			return this.statementTemplate;
		}
		set
		{
			this.statementTemplate = value;
		}
	}

	/// <summary>
	///     この関数が使用するアルゴリズムの文字列を返します。
	/// </summary>
	/// <returns>
	///     この関数のアルゴリズム。
	/// </returns>
	/// <seealso cref="System.Reflection.MethodInfo.Name" />
	public string GetAlgorithm()
    {
		// Empty strings are skipped just like null: a pattern of "" with statement "x = 1" yields
		// "x = 1", and FunctionName, possibly null, is returned only when both templates are null
		// or empty.
		string text = PatternTemplate;
		if (text != null && text.Length > 0)
		{
			return PatternTemplate;
		}

		text = StatementTemplate;
		if (text != null && text.Length > 0)
		{
			return StatementTemplate;
		}

		return FunctionName;
	}
}

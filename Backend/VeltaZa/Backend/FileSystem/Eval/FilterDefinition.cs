using System;
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem.Eval;

/// <summary>FilterType|Expression|Parseflags|Default value|Ok during evaluation.</summary>
[DebuggerDisplay(
    "FilterType = {FilterType}, Expression = {Expression}, SourceId = {Entity.SourceId}, FilterFlags = {FilterFlags}, SupportedFileSystemSystemType = {SupportedFileSystemSystemType}, ParsedExpression = {ParsedExpression}, Entity = {Entity}")]
internal class FilterDefinition
{
    public readonly FileSystemIgnore Entity;
    public readonly string Expression;
    public readonly string ParsedExpression;
    public readonly object DefaultValue;
    public readonly FileEntryType SupportedFileSystemSystemType;
    public readonly FilterFlags FilterFlags;

    public readonly Func<FilterContext, FilterEvaluation> Evaluator;

    private System.Text.RegularExpressions.Regex _pattern;

    /// <summary>The rule's text (a path, a prefix or a name; the NTFS index compares paths with it).</summary>
    public string Text => ParsedExpression ?? Expression;

    /// <summary>The rule's text as a pattern (the NTFS index matches paths with it).</summary>
    public System.Text.RegularExpressions.Regex Pattern => _pattern ??= new System.Text.RegularExpressions.Regex(Text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    /// <summary>
    ///     Creates a filter for the given entity.
    /// </summary>
    /// <param name="entity">The filter entity.</param>
    /// <param name="expression">The textual filter expression.</param>
    /// <param name="supportedFileSystemSystemType">The filesystem types the filter applies to.</param>
    /// <param name="parsedExpression">The parsed filter expression.</param>
    /// <param name="defaultValue">Filter default value.</param>
    /// <param name="evaluator">Evaluates the filter for a context.</param>
    public FilterDefinition(FileSystemIgnore entity, string expression, FileEntryType supportedFileSystemSystemType,
        string parsedExpression, object defaultValue, Func<FilterContext, FilterEvaluation> evaluator)
    {
        Entity = entity;
        FilterFlags = entity.FilterFlags ?? FilterFlags.Exclude;
        Expression = expression;
        SupportedFileSystemSystemType = supportedFileSystemSystemType;
        ParsedExpression = parsedExpression;
        DefaultValue = defaultValue;

        Evaluator = evaluator;
    }

    public FilterEvaluation Evaluate(FilterEntry context)
    {
        if (context.Kind != 0 && (SupportedFileSystemSystemType & context.Kind) == 0)
        {
            return FilterEvaluation.c;
        }

        if (Evaluator.Invoke(new(context, this)) != FilterEvaluation.b)
        {
            return FilterEvaluation.c;
        }

        return FilterEvaluation.b;
    }
}

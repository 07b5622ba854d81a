/*
 * Describes one keyword search and the helpers around it. KeywordItemBase holds a keyword's text,
 * target field names, search mode flags and segment mode. When the Regex flag is set, its
 * constructor builds a Regex up front, and it records which known fields the keyword targets.
 * SearchKey copies such a keyword and adds the query node and occur value it belongs to. The
 * remaining types compute cosine similarity over generic spans by reinterpreting them as float or
 * double, iterate a segment's binary doc values, and wrap float arrays or convert arrays and spans
 * to read-only spans.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.SearchEngine.Queries;

/// <summary>
/// 字段搜索
/// </summary>
[DebuggerDisplay( "Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur} , SearchMode = {SearchMode}, FullMatch = {FullMatch}" )]
internal class KeywordItemBase : IKeywordItem
{
    public readonly bool IsNameField;
    public readonly bool IsDirectoryField;
    public readonly bool IsPathField;
    public readonly bool IsContentField;
    public readonly bool IsRecognitionTagsField;
    private readonly string[] _fieldNames;
    private readonly SearchConstant _searchMode;
    private readonly string _text;
    private readonly KeywordSegmentMode _segmentMode;
    private readonly Regex _regex;

    #region 构造

    /// <summary>
    /// Initializes a new instance of the <see cref="KeywordItemBase"/> class.
    /// </summary>
    /// <exception cref="ArgumentNullException"> keyword is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentOutOfRangeException"> keyword.SearchMode 的值不受支持</exception>
    public KeywordItemBase( IKeywordItem keyword )
        : this( keyword.Text, keyword.FieldNames, keyword.SearchMode, keyword.SegmentMode )
    {
        if ( keyword == null )
        {
            throw new ArgumentNullException( nameof(keyword) );
        }

        // The mode must equal one of the listed values exactly, or an ArgumentOutOfRangeException
        // is raised. For Default, FullMatch and Regex, assertions also check that the keyword's
        // derived flags agree with the mode.
        switch ( keyword.SearchMode )
        {
            case SearchConstant.Default:
                Assertion.Assert( !keyword.FullMatch );
                Assertion.Assert( keyword.IsRegex == false );
                break;
            case SearchConstant.Regex:
                Assertion.Assert( keyword.IsRegex );
                break;
            case SearchConstant.FullMatch:
                Assertion.Assert( keyword.FullMatch );
                break;
            case SearchConstant.Semantic:
            case SearchConstant.PathHierarchy:
            case SearchConstant.UltraQuery:
                break;
            default:
                throw new ArgumentOutOfRangeException( "SearchMode", keyword.SearchMode, null );
        }
    }

    public KeywordItemBase( string text, string[] fieldNames, SearchConstant searchMode,
        KeywordSegmentMode segmentMode = KeywordSegmentMode.Default )
    {
        _text = text;
        _fieldNames = fieldNames;
        _searchMode = searchMode;
        _segmentMode = segmentMode;
        // Both flags are read from the same mode value, so Regex combined with CaseMatch yields a
        // case-sensitive pattern.
        bool caseMatch = EnumExtensions.HasFlagFast( searchMode, SearchConstant.CaseMatch );
        bool isRegex = EnumExtensions.HasFlagFast( searchMode, SearchConstant.Regex );
        // The pattern is always compiled. Without CaseMatch it also ignores case, so Regex alone
        // gives Compiled plus IgnoreCase.
        RegexOptions options = RegexOptions.Compiled;
        // With no Regex flag the field stays null, so readers of Regex must handle null.
        _regex = isRegex
            ? new( text,
                options |
                ( caseMatch ? RegexOptions.None : RegexOptions.IgnoreCase ) )
            : null;
        // These flags are fixed at construction from exact, case-sensitive name matches against
        // the given field array.
        IsNameField = fieldNames.Contains( "Name" );
        IsPathField = fieldNames.Contains( "Path" );
        IsDirectoryField = fieldNames.Contains( "Directory" );
        IsContentField = fieldNames.Contains( "Content" );
        // Either the plain or the raw tag field name marks the keyword as targeting recognition
        // tags.
        IsRecognitionTagsField = fieldNames.Contains( "RecognitionTags" ) || fieldNames.Contains( "RecognitionTags_Raw" );
    }

    #endregion


    #region 属性

    /// <summary>
    /// 是否只搜索识别标签字段
    /// </summary>
    public bool IsOnlyRecognitionTags => IsRecognitionTagsField && IsSingleField;

    /// <summary>
    /// Each IsOnly property needs exactly one field name. For example, fields Name and Path give
    /// IsNameField true but IsOnlyName false.
    /// </summary>
    public bool IsOnlyName => IsNameField && IsSingleField;

    public bool IsOnlyPath => IsPathField && IsSingleField;

    public bool IsOnlyDirectory => IsDirectoryField && IsSingleField;

    /// <summary>
    /// A duplicated name counts twice, so Name listed twice is not a single field.
    /// </summary>
    public bool IsSingleField => FieldNames.Length == 1;

    public string[] FieldNames => _fieldNames;

    public SearchConstant SearchMode => _searchMode;

    public string Text => _text;
    public KeywordSegmentMode SegmentMode => _segmentMode;

    /// <summary>
    /// FullMatch, CaseMatch, IsRegex and IsUltraQuery are not stored separately; each tests its
    /// flag on SearchMode on every read.
    /// </summary>
    public bool FullMatch => EnumExtensions.HasFlagFast( SearchMode, SearchConstant.FullMatch );

    public bool CaseMatch => EnumExtensions.HasFlagFast( SearchMode, SearchConstant.CaseMatch );

    public bool IsRegex => EnumExtensions.HasFlagFast( SearchMode, SearchConstant.Regex );


    public Regex Regex => _regex;

    public bool IsUltraQuery => EnumExtensions.HasFlagFast( SearchMode, SearchConstant.UltraQuery );

    #endregion
}

/// <summary>
/// 算法级中间结构SearchKeys
/// </summary>
[DebuggerDisplay( "Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur}" )]
internal class SearchKey( KeywordItemBase keyword, QueryNode node, KeywordOccur occur ) : KeywordItemBase( keyword ), ISearchKey
{
    #region 属性

    public KeywordOccur Occur => occur;

    /// <summary>
    /// Keeps a reference to the keyword passed in, while the base part holds values taken from it
    /// at construction.
    /// </summary>
    public readonly KeywordItemBase Keyword = keyword;

    public QueryNode Node => node;

    #endregion
}

#region Keyword扩展

internal static partial class VectorSimilarityExtensions
{
    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( this ReadOnlySpan<T> left, ReadOnlySpan<T> right )
        where T : unmanaged
    {
        // Dispatch happens on the runtime type of T. Only float and double have a branch.
        switch ( typeof(T) )
        {
            case var _t when _t == typeof(float):
                // MemoryMarshal.Cast reinterprets the same memory as float, so no elements are
                // copied.
                ReadOnlySpan<float> floatA = MemoryMarshal.Cast<T, float>( left );
                ReadOnlySpan<float> floatB = MemoryMarshal.Cast<T, float>( right );
                return CosineSimilarity( floatA, floatB );
            case var _t when _t == typeof(double):
                var doubleA = MemoryMarshal.Cast<T, double>( left );
                ReadOnlySpan<double> doubleB = MemoryMarshal.Cast<T, double>( right );
                return CosineSimilarity( doubleA, doubleB );
            default:
                // Any other unmanaged element type goes to the helper for unsupported types
                // instead of being computed.
                ThrowHelper.ThrowTypeNotSupported<T>( "CosineSimilarity" );
                return 0d;
        }
    }

    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( this Span<T> left, Span<T> right ) where T : unmanaged
    {
        // Converts both spans to read-only spans and forwards to the generic read-only overload,
        // which does the type dispatch.
        return left.ToReadOnlySpan().CosineSimilarity<T>( right.ToReadOnlySpan() );
    }

    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( this T[] left, T[] right ) where T : unmanaged
    {
        // A null array becomes an empty span through ToReadOnlySpan rather than throwing at this
        // point.
        return left.ToReadOnlySpan().CosineSimilarity<T>( right.ToReadOnlySpan() );
    }
}

#endregion

/// <summary>
/// Static, non-extension entry points that forward to the extension methods above, for callers who
/// prefer plain static calls.
/// </summary>
internal static class VectorSimilarity
{
    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( ReadOnlySpan<T> left, ReadOnlySpan<T> right )
        where T : unmanaged => left.CosineSimilarity( right );

    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( Span<T> left, Span<T> right ) where T : unmanaged
        => left.CosineSimilarity( right );

    /// <summary>
    /// 计算两个向量的余弦相似度
    /// </summary>
    public static double CosineSimilarity<T>( T[] left, T[] right ) where T : unmanaged
        => left.CosineSimilarity( right );
}

internal class BinaryDocValuesIterators
{
    /// <summary>
    /// Builds the doc iterator for one field of one index segment.
    /// </summary>
    public static DocIdSetIterator GetIterator( string field, AtomicReader reader, IBits acceptDocs )
    {
        BinaryDocValues values = reader.GetBinaryDocValues( field );
        // A segment without binary doc values for the field yields an empty iterator instead of
        // null.
        if ( values == null )
        {
            return DocIdSetIterator.GetEmpty();
        }

        // The iterator is bounded by the reader's MaxDoc, so it covers every document number in
        // the segment.
        return new BinaryDocValuesIterator( values, reader.MaxDoc );
    }
}

/// <summary>
/// Defines a fixed-dimensional vector using an array of float precision floating-point numbers.
/// </summary>
internal class FloatVector
{
    /// <summary>
    /// Stores the array reference it is given, so later changes to that array show through Values.
    /// </summary>
    public float[] Values { get; set; }

    public FloatVector( float[] values )
    {
        Values = values;
    }
}

/// <summary>
/// Converts arrays and spans to a ReadOnlySpan.
/// </summary>
internal static class ReadOnlySpanExtensions
{
    internal static ReadOnlySpan<T> ToReadOnlySpan<T>( this T[] array )
    {
        // The ReadOnlySpan constructor turns a null array into an empty span.
        return new( array );
    }

    /// <summary>
    /// Relies on the implicit conversion from Span to ReadOnlySpan, which views the same memory.
    /// </summary>
    internal static ReadOnlySpan<T> ToReadOnlySpan<T>( this Span<T> span ) => span;
}

/*
 * Chooses a Lucene token pipeline for each indexed field by matching the field name against
 * DBObject property names. Name, path and content fields go through SourceTagTokenizer, built from
 * the shared FieldTokenizerConfig array and a per-field Field. Pinyin fields wrap that tokenizer
 * in a pinyin filter, and path fields wrap it in an n-gram filter. Identifier, type, flag and
 * timestamp fields, plus any unrecognised or null name, become single keyword tokens, while
 * Extension uses a dotted lower-case whitespace tokenizer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using VeltaZa.SearchEngine.Jieba;
using VeltaZa.SearchEngine.Pinyin;

namespace VeltaZa.SearchEngine.Lucene;

internal sealed class ParadoxAnalyzer : Analyzer
{
    private FieldTokenizerConfig[] _config;
    private readonly JiebaCutter charCutter;
    private readonly JiebaSegmenter wordCutter;

    /// <summary>
    /// charCutter falls back to JiebaCutter.Default when none is passed, but wordCutter is stored
    /// as given and may be null. PER_FIELD_REUSE_STRATEGY makes Lucene cache the components
    /// returned for each field name, so later streams on that field reuse them rather than calling
    /// CreateComponents again.
    /// </summary>
    public ParadoxAnalyzer(FieldTokenizerConfig[] config, JiebaCutter? cutter = null, JiebaSegmenter? wordCutter = default): base(PER_FIELD_REUSE_STRATEGY)
    {
        _config = config;
        charCutter = cutter ?? JiebaCutter.Default;
        this.wordCutter = wordCutter;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override TokenStreamComponents CreateComponents(string filedName, TextReader reader)
    {

        // Cases compare exact strings produced by nameof, so renaming a DBObject property changes
        // which branch that field takes.
        switch (filedName)
        {
            case nameof(DBObject.NamePinyin) or nameof(DBObject.PathPinyin):
                {
                    // The tokenizer reads the raw text and the filter is the end of the chain.
                    // Passing both to TokenStreamComponents lets Lucene reset the source with a
                    // new reader while consumers read the filtered tokens.
                    var fi = new Field(false, filedName, false, true, true);
                    var src = new SourceTagTokenizer(reader,_config,fi);

                    var filter = new PinyinTransDirtyStream(src, false);
                    return new TokenStreamComponents(src, filter);
                }
            case nameof(DBObject.NamePinyinAcronym) or nameof(DBObject.PathPinyinAcronym):
                {
                    var field = new Field(false, filedName, false, true, true);
                    var src = new SourceTagTokenizer(reader, _config, field);
                    var filter= new PinyinAcronymFilter(src, false);
                    return new TokenStreamComponents(src, filter);
                }

            case nameof(DBObject.Content):
                {
                    var field = new Field(false, filedName, false, true, true);
                    var src = new SourceTagTokenizer(reader, _config, field);
                    // These flags split words on case changes and separate letter and digit runs.
                    // They also emit the joined forms of words, numbers and both.
                    src.CharArraySet(WordDelimiterFlags.GENERATE_WORD_PARTS | WordDelimiterFlags.GENERATE_NUMBER_PARTS | WordDelimiterFlags.CATENATE_WORDS | WordDelimiterFlags.CATENATE_NUMBERS | WordDelimiterFlags.CATENATE_ALL | WordDelimiterFlags.SPLIT_ON_CASE_CHANGE, null);
                    return new TokenStreamComponents(src);


                }
            case nameof(DBObject.Path) or nameof(DBObject.Directory):
                {

                    // Unlike Content and the pinyin fields, this passes true as the third Field
                    // argument. It also adds an n-gram filter with NgramIncrease set.
                    var field = new Field(false, filedName, true, true, true);
                    var src = new SourceTagTokenizer(reader, _config, field);
                    src.CharArraySet(WordDelimiterFlags.GENERATE_WORD_PARTS | WordDelimiterFlags.GENERATE_NUMBER_PARTS | WordDelimiterFlags.CATENATE_WORDS | WordDelimiterFlags.CATENATE_NUMBERS | WordDelimiterFlags.CATENATE_ALL | WordDelimiterFlags.SPLIT_ON_CASE_CHANGE, null);
                    var filter = new IncludeNgramTokenFilter(src) { NgramIncrease = true };
                    return new TokenStreamComponents(src,filter);
                }
            case nameof(DBObject.Name):
                {
                    var field = new Field(false, filedName, true, true, true);
                    var src = new SourceTagTokenizer(reader, _config, field);
                    src.CharArraySet(WordDelimiterFlags.GENERATE_WORD_PARTS | WordDelimiterFlags.GENERATE_NUMBER_PARTS | WordDelimiterFlags.CATENATE_WORDS | WordDelimiterFlags.CATENATE_NUMBERS | WordDelimiterFlags.CATENATE_ALL | WordDelimiterFlags.SPLIT_ON_CASE_CHANGE, null);
                    return new TokenStreamComponents(src);
                }
            // Metadata fields are matched as whole values, so each input becomes one keyword token
            // rather than being split into words.
            case null or nameof(DBObject.SourceId) or nameof(DBObject.FileType) or nameof(DBObject.Flags) or nameof(DBObject.CreatedAtUtc) or nameof(DBObject.LastWriteAtUtc) or nameof(DBObject.LastAccessAtUtc):
                {
                    var tokenizer = new SimpleKeyWordTokenizer(reader);
                    return new TokenStreamComponents(tokenizer);
                }
            case nameof(DBObject.Extension):
                {
                    var tokenizer = new DottedLowerCaseWhiteSpaceTokenizer(reader, true);
                    return new TokenStreamComponents(tokenizer);
                }
            default:
                {
                    var tokenizer1 = new SimpleKeyWordTokenizer(reader);
                    return new TokenStreamComponents(tokenizer1);
                }
        }
        
    }

    protected override void Dispose(bool disposing)
    {

        base.Dispose(disposing);
        // base.Dispose runs first, then the config reference is dropped, so components created
        // after disposal would receive a null config.
        if (_config != null)
        {
            _config = null;
        }
    }
}

/// <summary>
/// Wraps a token conversion failure, passing the message and the original exception to the base
/// Exception.
/// </summary>
internal class TokenConvertException(string message, Exception innerException) : Exception(message, innerException);

/*
 * Turns a tag keyword into a Lucene query and returns null for any other keyword, so another
 * parser can handle it. For each tag field name it finds the matching index field and builds a
 * per-field boolean query. The shape of that query depends on the mode: wildcard, the face-id
 * field, phrase, or plain terms. Field queries that end up empty are dropped, and the rest are
 * OR'd together. GetTermQuery is the single whole-text fallback used when token-based queries
 * yield nothing.
 */
using System.Collections.Immutable;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.SearchEngine.Index;

internal class GeneralKeywordToQueryParser : IGeneralKeywordToQueryParser
{
    public Query? Parse(GeneralKeyword? keyword, GeneralSearchQuery query, SearchOptions searchOptions)
    {
        if (keyword is GeneralKeywordTags { } tags)
        {
            Assertion.Assert(!keyword.HasRecognitionTags);

            var indexFields = searchOptions.IndexFields;
            // Both a null and an empty field list throw ArgumentNullException.
            if (indexFields == null || indexFields.Length == 0)
            {
                throw new ArgumentNullException(nameof(searchOptions.IndexFields));
            }

            var searchQuery = searchOptions.Query;
            var booleanQuery = new BooleanQuery();
            foreach (var fieldName in tags.FieldNames)
            {
                // A tag field name with no matching index field throws instead of being skipped.
                var field = indexFields.FirstOrDefault(f => f.FieldName == fieldName);
                if (field == null)
                {
                    throw new InvalidOperationException($"Field '{fieldName}' not found for query '{searchQuery.ToLogString()}'");
                }

                var fieldQuery = new BooleanQuery();

                if (tags.IsWildcard)
                {
                    // For Content, documents must match at least one filtered token term, and the
                    // regexp clause only adds score. When no token terms survive, the regexp alone
                    // becomes required.
                    if (fieldName == "Content")
                    {
                        var tokens = TokenListHelper.Where(tags.Tokens, token =>
                        {
                            // Only whole Chinese, English and Number tokens count as words; their
                            // Partial variants and every other kind do not.
                            var isWord = token.Kind switch
                            {
                                SegmentTokenKind.Chinese => true,
                                SegmentTokenKind.Partial | SegmentTokenKind.Chinese => false,
                                SegmentTokenKind.English => true,
                                SegmentTokenKind.Partial | SegmentTokenKind.English => false,
                                SegmentTokenKind.Number => true,
                                _ => false
                            };

                            if (isWord)
                            {
                                return true;
                            }

                            // Non-word tokens are kept only when longer than one character, so a
                            // partial "ab" stays but "a" is dropped.
                            return token.Text.Length > 1;
                        });

                        var termQueries = LuceneQueryParserHelper
                            .GetTermQueries(field, tokens.Items, searchOptions.TermOptions).ToArray();
                        var tokenQuery = new BooleanQuery();
                        foreach (var termQuery in termQueries)
                        {
                            tokenQuery.Add(termQuery, Occur.SHOULD);
                        }

                        var contentQuery = new BooleanQuery();
                        // An empty boolean added as MUST would leave no document able to match, so
                        // it is added only when it has clauses.
                        if (tokenQuery.Clauses.Count > 0)
                        {
                            contentQuery.Add(tokenQuery, Occur.MUST);
                        }

                        contentQuery.Add(LuceneQueryParserHelper.GetRegexpQuery(fieldName, tags), Occur.SHOULD);
                        fieldQuery.Add(contentQuery, Occur.SHOULD);
                    }
                    else
                    {
                        var regexp = LuceneQueryParserHelper.GetRegexpQuery(fieldName, tags);
                        fieldQuery.Add(regexp, Occur.SHOULD);
                    }
                }
                else if (fieldName == "FaceRecognition_FaceId")
                {
                    // The face-id field gets an exact term on the raw text, with no tokenizing or
                    // lowercasing.
                    fieldQuery.Add(new TermQuery(new Term(fieldName, tags.Text)), Occur.SHOULD);
                }
                else if (tags.IsPhrase)
                {
                    var tokens = TokenListHelper.Slice<SegmentToken[]>(tags.Tokens.Items, 0, true);
                    var text = tags.Text;
                    // If slicing leaves no tokens, the phrase falls back to a single whole-text
                    // term.
                    if (tokens.Count > 0)
                    {
                        fieldQuery.Add(LuceneQueryParserHelper.GetPhraseQuery(fieldName, tokens, text), Occur.SHOULD);
                    }
                    else
                    {
                        var termQuery = GetTermQuery(fieldName, tags);
                        if (termQuery != null)
                        {
                            fieldQuery.Add(termQuery, Occur.SHOULD);
                        }
                    }
                }
                else
                {
                    // In plain mode each token becomes its own optional term clause, so matching
                    // any one token is enough.
                    var termQueries = LuceneQueryParserHelper
                        .GetTermQueries(field, tags.Tokens.Items, searchOptions.TermOptions).ToArray();
                    foreach (var tokenTermQuery in termQueries)
                    {
                        fieldQuery.Add(tokenTermQuery, Occur.SHOULD);
                    }

                    // The whole-text term is tried only when the tokens produced no term queries.
                    if (termQueries.Length == 0)
                    {
                        var termQuery = GetTermQuery(fieldName, tags);
                        if (termQuery != null)
                        {
                            fieldQuery.Add(termQuery, Occur.SHOULD);
                        }
                    }
                }

                // Fields that contributed no clauses are skipped, so they add no empty sub-query.
                if (LuceneQueryParserHelper.IsEmpty(fieldQuery))
                {
                    continue;
                }

                booleanQuery.Add(fieldQuery, Occur.SHOULD);
            }

            // If every field was empty, the helper's BuildQuery result is returned instead of the
            // empty boolean query.
            if (LuceneQueryParserHelper.IsEmpty(booleanQuery))
            {
                return LuceneQueryParserHelper.BuildQuery();
            }

            return booleanQuery;
        }

        return null;
    }

    /// <summary>
    /// The director sorts parsers by Order, highest first, so this parser runs after any with a
    /// positive Order.
    /// </summary>
    public int Order => 0;

    /// <summary>
    /// Returns null when the text is null, blank, contains inner whitespace, or is 512 or more
    /// characters after trimming; otherwise it returns a lowercased term. For example, "  Cat "
    /// becomes "cat", while "big cat" gives null.
    /// </summary>
    private static TermQuery? GetTermQuery(string s, GeneralKeyword keyword)
    {
        var iP = keyword.Text;

        if (iP == null)
        {
            return null;
        }

        iP = iP.Trim();
        if (string.IsNullOrWhiteSpace(iP))
        {
            return null;
        }

        var chars = iP.ToCharArray();
        if (chars.Any(char.IsWhiteSpace))
        {
            return null;
        }

        if (iP.Length >= 512)
        {
            return null;
        }

        return new TermQuery(new Term(s, iP.ToLowerInvariant()));
    }
}

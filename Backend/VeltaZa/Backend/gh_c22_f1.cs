/*
 * Extension methods over a gh_eval_agr query and its ANTLR token list. They pair term tokens with
 * integers, collect term texts, test whether a query is searchable and rebuild query text one
 * token at a time. ToQueryText walks the tokens in order and skips type -1, which is ANTLR's
 * end-of-file. Depending on flags from the options object, it reparses a token through the
 * supplied parser into a space-joined term string, upper-cases tokens of types 17 to 19, or copies
 * the text unchanged. BuildQueryText runs this over query.eval_l() and also stores the result
 * through query.eval_x().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VeltaZa.QueryLanguage;
using VeltaZa.QueryLanguage.QueryBase;

namespace VeltaZa.Backend
{
    internal static class QueryTokenExtensions
    {
        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. Each term token yields
        /// exactly one pair. The integer comes from gh_eval_f2.eval_a applied to the type-13 token
        /// that gh_eval_agd.eval_a finds for that term.
        /// </summary>
        public static IEnumerable<gh_eval_f0> EnumerateTokenValues(this gh_eval_agr query)
        {
            gh_eval_agi[] allTokens = query.eval_k();
            foreach (Antlr4.Runtime.IToken token in query.GetTermTokens())
            {
                Antlr4.Runtime.IToken target = gh_eval_agd.eval_a((IList<Antlr4.Runtime.IToken>)allTokens, token, 13);
                if (target != null && gh_eval_f2.eval_a(target, out int value))
                {
                    yield return new gh_eval_f0(token, value);
                }
                else
                {
                    // The value is 0 when no type-13 token is found or the integer cannot be read,
                    // so a term is never dropped.
                    yield return new gh_eval_f0(token, 0);
                }
            }
        }

        public static IEnumerable<Antlr4.Runtime.IToken> GetTermTokens(this gh_eval_agr query)
        {
            return query.eval_k(25);
        }

        public static IEnumerable<string> GetTermTexts(this gh_eval_agr query, bool resolveTerms)
        {
            // This is a deferred query. Raw token text is used when resolveTerms is false or when
            // gh_eval_agd.eval_b rejects the token.
            return from token in query.GetTermTokens()
                   select resolveTerms && gh_eval_agd.eval_b(token) ? gh_eval_agd.eval_d(token) : token.Text;
        }
        public static bool IsSearchable(this gh_eval_agr query)
        {
            if (query == null)
            {
                return false;
            }
            // A null query counts as not searchable instead of throwing.
            return query.eval_u();
        }
        public static bool IsPlainSearchable(this gh_eval_agr query)
        {
            if (!QueryTokenExtensions.IsSearchable(query))
            {
                return false;
            }
            // Requires the searchable test to pass and eval_t to be false.
            return !query.eval_t();
        }

        public static string BuildQueryText(this gh_eval_agr query, gh_eval_km parser, gh_eval_fs options)
        {
            string text = QueryTokenExtensions.ToQueryText((IList<Antlr4.Runtime.IToken>)query.eval_l(), parser, options);
            // Adds the text on every call, so calling this twice on one query stores the text
            // twice.
            query.eval_x().Add(text);
            return text;
        }
        public static string ToQueryText(this IList<Antlr4.Runtime.IToken> tokens, gh_eval_km parser, gh_eval_fs options)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The index is tracked because HasMarker and IsUnqualifiedToken search neighbouring
            // tokens from a position.
            for (int index = 0; index < tokens.Count; index++)
            {
                Antlr4.Runtime.IToken token = tokens[index];
                if (token.Type == -1)
                {
                    continue;
                }
                // The first matching branch wins. A type-25 token with no type-13 token found from
                // its index is reparsed. When ToPhraseQuery returns null, the original text is
                // kept. options is dereferenced for every non-end-of-file token, so it must not be
                // null.
                if (parser != null && options.eval_e() && token.Type == 25 && gh_eval_agd.eval_b(token) && !QueryTokenExtensions.HasMarker(tokens, index))
                {
                    string term = gh_eval_agd.eval_d(token);
                    stringBuilder.Append(QueryTokenExtensions.ToPhraseQuery(term, 0, parser) ?? token.Text);
                }
                else if (parser != null && options.eval_f() && QueryTokenExtensions.IsUnqualifiedToken(tokens, token, index))
                {
                    stringBuilder.Append(QueryTokenExtensions.ToPhraseQuery(token.Text, 0, parser) ?? token.Text);
                }
                else if (options.eval_d() && (token.Type == 17 || token.Type == 18 || token.Type == 19))
                {
                    stringBuilder.Append(token.Text.ToUpperInvariant());
                }
                else
                {
                    stringBuilder.Append(token.Text);
                }
            }
            return stringBuilder.ToString();
        }

        public static IList<gh_eval_h8> ParseTerms(string text, gh_eval_km parser)
        {
            gh_eval_iq parsed = QueryTokenExtensions.Parse(text, parser);
            // Returns null when parsed.d is at most 1. For example, d = 1 gives null here, while
            // ToPhraseQuery still accepts it.
            if (parsed == null || parsed.d <= 1)
            {
                return null;
            }
            return gh_eval_id.eval_a(parsed, 0, false);
        }

        static string ToPhraseQuery(string text, int slop, gh_eval_km parser)
        {
            return QueryTokenExtensions.ToPhraseQuery(QueryTokenExtensions.Parse(text, parser), slop);
        }

        static string ToPhraseQuery(gh_eval_iq parsed, int slop)
        {
            if (parsed == null || parsed.d <= 0)
            {
                return null;
            }
            IList<gh_eval_h8> list = gh_eval_id.eval_a(parsed, 0, true);
            string text = string.Join(" ", 
                from term in list
                select term.c
            );
            // Callers here always pass 0, so the terms come back as a plain join. With slop 2 and
            // terms a and b, the result would be "a b"~2.
            if (slop <= 0)
            {
                return text;
            }
            return "\"" + text + "\"~" + slop;
        }
        static gh_eval_iq Parse(string text, gh_eval_km parser)
        {
            gh_eval_h6 parseOptions = new gh_eval_h6();
            parseOptions.eval_o(false);
            parseOptions.eval_n(false);
            parseOptions.eval_l(false);
            parseOptions.eval_p(false);
            // Four options are switched off before parsing. parser must not be null, which
            // ToQueryText checks before calling.
            return parser.eval_cz(text, parseOptions, null);
        }

        public static bool IsMarkerToken(this Antlr4.Runtime.IToken token)
        {
            return token.Type == 13;
        }
        public static bool IsUnqualifiedToken(IList<Antlr4.Runtime.IToken> tokens, Antlr4.Runtime.IToken token, int index)
        {
            if (token.Type == 23)
            {
                // A type-23 token counts only when no type-5 token is found from its position.
                return !QueryTokenExtensions.HasQualifier(tokens, index);
            }
            return false;
        }

        public static bool HasQualifier(IList<Antlr4.Runtime.IToken> tokens, int index)
        {
            return QueryTokenExtensions.FindToken(tokens, index, 5) != null;
        }

        public static bool HasMarker(IList<Antlr4.Runtime.IToken> tokens, int index)
        {
            return QueryTokenExtensions.FindToken(tokens, index, new Func<Antlr4.Runtime.IToken, bool>(QueryTokenExtensions.IsMarkerToken)) != null;
        }

        public static Antlr4.Runtime.IToken FindToken(IList<Antlr4.Runtime.IToken> tokens, int index, int tokenType)
        {
            // index is a by-value parameter, so passing it by ref never changes the caller's
            // variable.
            return gh_eval_agd.eval_a(tokens, ref index, tokenType);
        }

        public static Antlr4.Runtime.IToken FindToken(IList<Antlr4.Runtime.IToken> tokens, int index, Func<Antlr4.Runtime.IToken, bool> predicate)
        {
            return gh_eval_agd.eval_a(tokens, ref index, predicate);
        }
    }
}

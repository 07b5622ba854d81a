/*
 * Static wrappers around .NET Regex that pull captured group text out of an input, split it, or
 * replace in it. The four extraction methods share a pre-check. If the pattern holds a "(.+)" or
 * "(.+?)" group, the text after that group is first run alone through GetMatch. An empty result
 * there ends the call before the full pattern runs. Because GetMatch repeats this check on that
 * tail, a pattern with several such groups is checked tail by tail. Singleline lets "." match line
 * breaks.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using System.Text.RegularExpressions;


internal class RegexMatchHelper
{
    [NonSerialized]
    String note;

    /// <summary>
    /// Adds groups 1 to n of every match, trimmed, match by match. For example, "a(\d)(\d)" on "a12
    /// a34" gives "1","2","3","4". The results list is new on each call and stays empty whenever
    /// false is returned.
    /// </summary>
    public static bool GetMatchStrings(
        string input,
        string pattern,
        bool ignoreCase,
        out List<string> results
    )
    {
        Regex re;
        MatchCollection mc;
        string expr;
        int skip, loc;

        results = new List<string>();

        skip = 0;
        loc = 0;
        // "(.+)" is searched first, so it wins even when "(.+?)" appears earlier in the pattern.
        skip = pattern.IndexOf("(.+)");

        if( skip >= 0 )
        {
            // Skips the four characters of "(.+)". For "id=(.+);", skip is 3, loc is 7 and the
            // tail is ";".
            loc = skip + 4;
        }
        else
        {
            skip = pattern.IndexOf("(.+?)");

            if( skip >= 0 )
            {
                // Skips the five characters of "(.+?)".
                loc = skip + 5;
            }
        }

        if( skip >= 0 )
        {
            expr = pattern.Substring(loc);

            // The tail is treated as a pattern of its own, so regex metacharacters in it keep
            // their meaning.
            if( expr != "" && GetMatch( input, expr, ignoreCase) == "" )      // Text following the group must be present
            {
                return false;
            }
        }

        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern,  RegexOptions.Singleline );
        }

        mc = re.Matches( input );

        // No match at all gives false with an empty list.
        if( mc.Count == 0 )
        {
            return false;
        }


        for (int i = 0; i < mc.Count; i++)
        {
            int j = mc [ i ].Groups.Count; int k = 1;      // skip full match at [ 0 ]

            while (k < j)
            {
                results.Add(mc [ i ].Groups [ k ].Value.Trim() );
                k++;
            }
        }

        return true;

    }

    /// <summary>
    /// Same checks as GetMatchStrings, but keeps only the last group of each match, trimmed. A
    /// pattern with no groups still has group 0, so the whole match text is kept.
    /// </summary>
    public static bool GetSingleMatchStrings(
        string input,
        string pattern,
        bool ignoreCase,
        out List<string> results
    )
    {
        Regex re;
        MatchCollection mc;
        string expr;
        int skip, loc;

        results = new List<string>();

        skip = 0;
        loc = 0;
        skip = pattern.IndexOf("(.+)");

        if( skip >= 0 )
        {
            loc = skip + 4;
        }
        else
        {
            skip = pattern.IndexOf("(.+?)");

            if( skip >= 0 )
            {
                loc = skip + 5;
            }
        }

        if( skip >= 0 )
        {
            expr = pattern.Substring(loc);

            if( expr != "" && GetMatch( input, expr, ignoreCase) == "" )      // Text following the group must be present
            {
                return false;
            }
        }

        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern,  RegexOptions.Singleline );
        }

        mc = re.Matches( input );

        if( mc.Count == 0 )
        {
            return false;
        }

        for (int i = 0; i < mc.Count; i++)
        {
            int j = mc [ i ].Groups.Count;

            if( j > 0 )
            {
                results.Add(mc [ i ].Groups [ j - 1 ].Value.Trim() );      // Last group
            }
        }


        return true;

    }

    /// <summary>
    /// The caller must supply the list; it is cleared before use. Returns false for a null list, or
    /// when the split yields a single piece, meaning the pattern was not found. For "x,y,z" split
    /// on ",", the results are "y","z".
    /// </summary>
    public static bool GetSplitWithoutFirstStrings(
        string input,
        string pattern,
        bool ignoreCase,
        ref ArrayList results
    )
    {
        Regex re;

        if( results == null )
        {
            return false;
        }

        results.Clear();

        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern , RegexOptions.Singleline );
        }

        // Regex.Split also places text captured by groups in the pattern among the pieces.
        string[] phrase = re.Split(input);        // Segment 0 is ignored

        if( phrase == null )
        {
            return false;
        }

        if (phrase.Length > 1)
        {
            for (int i = 1; i < phrase.Length; i++)
            {
                results.Add(phrase [ i ]);
            }
        }
        else
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Returns the last group of the first match, untrimmed, or "" when the pre-check fails. A
    /// failed match's groups have empty values, so no match also gives "".
    /// </summary>
    public static string GetMatch(
        string input,
        string pattern,
        bool ignoreCase
    )
    {
        Regex re;
        int skip, loc;
        string phrase;
        Match m;

        skip = 0;
        loc = 0;
        skip = pattern.IndexOf("(.+)");

        if( skip >= 0 )
        {
            loc = skip + 4;
        }
        else
        {
            skip = pattern.IndexOf("(.+?)");

            if( skip >= 0 )
            {
                loc = skip + 5;
            }
        }

        if( skip >= 0 )
        {
            phrase = pattern.Substring(loc);

            // This is a recursive call, run again on the tail.
            if( phrase != "" && GetMatch( input, phrase, ignoreCase) == "" )      // Text following the group must be present
            {
                return "";
            }
        }

        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern, RegexOptions.Singleline );
        }

        phrase = "";
        m = re.Match( input );

        // Group 0 always exists, so a pattern without groups returns the whole match.
        if( m.Groups.Count > 0 )
        {
            phrase = m.Groups [ m.Groups.Count - 1 ].Value;      // Last Group
        }

        return phrase;

    }

    /// <summary>
    /// Concatenates groups 1 to n of the first match without trimming. For example, "(\d+)-(\d+)"
    /// on "12-34" gives "1234". If the pattern has no groups, the loop does not run and "" is
    /// returned.
    /// </summary>
    public static string GetMatchSum(
        string input,
        string pattern,
        bool ignoreCase
    )
    {
        Regex re;
        int skip, loc;
        string phrase;
        Match m;
        int i = 1;

        skip = 0;
        loc = 0;
        skip = pattern.IndexOf("(.+)");

        if( skip >= 0 )
        {
            loc = skip + 4;
        }
        else
        {
            skip = pattern.IndexOf("(.+?)");

            if( skip >= 0 )
            {
                loc = skip + 5;
            }
        }

        if( skip >= 0 )
        {
            phrase = pattern.Substring(loc);

            if( phrase != "" && GetMatch( input, phrase, ignoreCase) == "" )      // Text following the group must be present
            {
                return "";
            }
        }

        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern, RegexOptions.Singleline );
        }

        phrase = "";
        m = re.Match( input );

        // Groups that did not take part in the match add empty text.
        while (i < m.Groups.Count)      // Ignore full match
        {
            phrase += m.Groups [ i ].Value;
            i++;
        }
        return phrase;
    }

    public static string[] Split(
        string input,
        string pattern
    )
    {
        // Uses default options, so "." does not cross line breaks and case counts.
        Regex re = new Regex( pattern );

        return re.Split(input);
    }

    public static string[] Split(
        string input,
        string pattern,
        RegexOptions options
    )
    {
        // The caller's options are used as given; Singleline and IgnoreCase are not added.
        Regex re = new Regex( pattern, options );

        return re.Split( input );
    }

    /// <summary>
    /// Replaces every match. The replacement can refer to groups, for example "$1", as
    /// Regex.Replace allows.
    /// </summary>
    public static string Replace(
        string input,
        string pattern,
        string replacement,
        bool ignoreCase
    )
    {
        Regex re;
        
        if( ignoreCase )
        {
            re = new Regex( pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );
        }
        else
        {
            re = new Regex( pattern, RegexOptions.Singleline );
        }
        
        return re.Replace(input, replacement);
    }

}

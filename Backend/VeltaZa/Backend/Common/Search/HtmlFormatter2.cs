/*
 * Implements Lucene's highlight formatter so that each call returns the token, tagged or plain,
 * and also rebuilds the source text in the public builder. A call copies the untouched characters
 * between the last position and the token group, then appends the token, wrapped in preTag and
 * postTag when the group scored above zero. Because currentPos carries over between calls, one
 * instance serves one text, and the groups must arrive in increasing offset order.
 */
using Lucene.Net.Search.Highlight;
using System.Text;

namespace VeltaZa.Backend.Common.Search;

class HtmlFormatter2(string preTag, string postTag, string text) : IFormatter
{
    private readonly string text= text;
    private readonly string preTag = preTag;
    private readonly string postTag = postTag;
    /// <summary>
    /// Starts with a tenth of extra room for the inserted tags, for example a capacity of 220 for a
    /// 200-character text.
    /// </summary>
    public StringBuilder builder=new StringBuilder(text.Length+text.Length/10);
 
    private int currentPos = 0;
    public string HighlightTerm(string originalText, TokenGroup tokenGroup)
    {
        int leftSize = 0, rightSize = 0,middleSize=0;
        if (currentPos < tokenGroup.StartOffset)
        {
            leftSize = 0;
            int leftCount = tokenGroup.StartOffset - currentPos;
            while (leftSize < leftCount)
            {
                builder.Append(text[currentPos]);
                leftSize++;
                currentPos++;
            }
        }

        // Example: with text "a cat", a group from 2 to 5 and the token "cat", the gap "a " is
        // copied first, then currentPos moves from 2 to 5.
        currentPos += originalText.Length;

        if (tokenGroup.TotalScore > 0)
        {
            builder.Append(preTag);
            builder.Append(originalText);
            builder.Append(postTag);
            if (currentPos < tokenGroup.EndOffset)
            {
                rightSize = 0;
                int rightCount = tokenGroup.EndOffset - currentPos;
                while (rightSize < rightCount)
                {
                    builder.Append(text[currentPos]);
                    rightSize++;
                    currentPos++;
                }
            }
            return preTag + originalText + postTag;
        }

        builder.Append(originalText);
        if (currentPos < tokenGroup.EndOffset)
        {
            middleSize = 0;
            int middleCount = tokenGroup.EndOffset - currentPos;
            while (middleSize < middleCount)
            {
                builder.Append(text[currentPos]);
                middleSize++;
                currentPos++;
            }
        }
        return originalText;
    }
}

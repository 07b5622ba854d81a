/*
 * Base token stream that holds the input words and a segmentation dictionary setting, and gives
 * subclasses one shared tag lookup for a piece of text.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using System.Collections.Generic;
using VeltaZa.Backend.SearchKit.Tags;

namespace Rebex.Analysis
{
    internal abstract class RebexTokenStream : TokenStream
    {
        /// <summary>
        /// Not readonly, unlike the setting, so subclasses can replace the input list after
        /// construction.
        /// </summary>
        protected IList<TagArrayWord> _input;
        protected readonly ISegmentationDictionarySetting _segmentationDictionarySetting;

        public RebexTokenStream(IList<TagArrayWord> input, ISegmentationDictionarySetting segmentationDictionarySetting) : base()
        {
            _input = input;
            _segmentationDictionarySetting = segmentationDictionarySetting;
        }

        /// <summary>
        /// Returns null for one-character text or text the filter excludes; any other text is
        /// looked up with the default option.
        /// </summary>
        protected WordMatchCollection GetTagLists(string text)
        {
            switch (text.Length)
            {
                case 1:
                    break;
                case not 1 when TagTextFilter.IsExcluded(text):
                    break;
                default:
                    return _segmentationDictionarySetting.TryGetTags1(text, TagLookupOption.Default, null);
            }

            return null;
        }
    }
}

using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;

namespace VeltaZa.SerializeReflection2
{
	/// <summary>The tags of a file cut into words by the search engine's segmenter, as the search analyzes a query (RecognitionTags_Token).</summary>
	internal sealed class SegmentedTagTokenStream : TokenStream
	{
		private readonly List<string> words = new List<string>();
		private readonly ICharTermAttribute term;
		private int index;

		public SegmentedTagTokenStream(IList<ImageTag> tags, SearchEngineCore tfIdfExtractor)
		{
			term = AddAttribute<ICharTermAttribute>();
			using var analyzer = new DictionaryAnalyzer(tfIdfExtractor.Segmenter);
			foreach (var tag in tags)
			{
				using var stream = analyzer.GetTokenStream("RecognitionTags_Token", tag.Tag);
				var word = stream.AddAttribute<ICharTermAttribute>();
				stream.Reset();
				while (stream.IncrementToken())
				{
					words.Add(word.ToString());
				}
				stream.End();
			}
		}

		public override bool IncrementToken()
		{
			ClearAttributes();
			if (index >= words.Count)
			{
				return false;
			}
			term.SetEmpty().Append(words[index++]);
			return true;
		}

		public override void Reset()
		{
			base.Reset();
			index = 0;
		}
	}
}

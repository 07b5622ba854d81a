using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;

namespace VeltaZa.SerializeReflection2
{
	/// <summary>The raw tags of a file as tokens: each tag one token, as it is (RecognitionTags_Raw).</summary>
	internal sealed class RawTagTokenStream : TokenStream
	{
		private readonly IList<ImageTag> tags;
		private readonly ICharTermAttribute term;
		private int index;

		public RawTagTokenStream(IList<ImageTag> tags)
		{
			this.tags = tags;
			term = AddAttribute<ICharTermAttribute>();
		}

		public override bool IncrementToken()
		{
			ClearAttributes();
			if (index >= tags.Count)
			{
				return false;
			}
			term.SetEmpty().Append(tags[index++].Tag);
			return true;
		}

		public override void Reset()
		{
			base.Reset();
			index = 0;
		}
	}
}

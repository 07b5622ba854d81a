namespace VeltaZa.Backend.AI.ImageRecognition.Contracts
{
	internal sealed partial class RecognitionTags
	{
		/// <summary>The bytes of an embedding that is no float array (the values one after another).</summary>
		private static byte[] GetEmbeddingBytes(IList<float> embedding)
		{
			var bytes = new byte[embedding.Count * sizeof(float)];
			for (var i = 0; i < embedding.Count; i++)
			{
				BitConverter.TryWriteBytes(bytes.AsSpan(i * sizeof(float)), embedding[i]);
			}
			return bytes;
		}
	}
}

/*
 * Splits text into overlapping word windows and pairs each window with the vector that the
 * implementing GetEmbeddings returns for it. EmbedText and EmbedChunks both call SplitText, then
 * either make one batched GetEmbeddings call or one call per chunk, filling a results array by
 * index. When returnPartialOnCancel is set, a cancellation returns the entries that pass the
 * Vector filter instead of throwing. EmbedChunks also runs each chunk string through the caller's
 * factory and carries its b value into the result.
 */
namespace VeltaZa.Backend.AI.Semantic;

interface ITextEmbeddingService
{
    /// <summary>
    ///     批量获取文本的向量表示。
    /// </summary>
    /// <param name="texts">待获取向量的文本数组。</param>
    /// <param name="cancellationToken">取消令牌。</param>
    /// <returns>向量表示的列表，每个元素对应输入数组中的对应文本。</returns>
    float[][] GetEmbeddings( string[] texts, CancellationToken cancellationToken = default );

    /// <summary>
    ///     要嵌入索引的文本切块，返回的 <see cref="EncodedChunk" /> 将同时包含原始原文本和索引得到的向量。
    /// </summary>
    /// <param name="text">要嵌入索引的切块文本</param>
    public EncodedChunk[] EmbedText( string text, int chunkSize = 500, int overlap = 100, bool oneByOne = true, int maxChunks = 2147483647, bool returnPartialOnCancel = false, CancellationToken cancellationToken = default )
    {
        List<string> chunks = SplitText( text, ' ', chunkSize, overlap, maxChunks );
        EncodedChunk[] results = new EncodedChunk[ chunks.Count ];

        try
        {
            if ( !oneByOne )
            {
                // The batch path assumes GetEmbeddings returns vectors in the same order and count
                // as the input, because results are matched by index.
                float[][] vectors = GetEmbeddings( chunks.ToArray(), cancellationToken );
                for ( int index = 0; index < results.Length; index++ )
                {
                    results[ index ] = new EncodedChunk( chunks[ index ], vectors[ index ] );
                }
            }
            else
            {
                // One single-element array is reused for every per-chunk call, and its slot is
                // overwritten before each call.
                string[] single = new string[ 1 ];
                for ( int index = 0; index < chunks.Count; index++ )
                {
                    // Checking before each call lets cancellation stop the loop between chunks,
                    // even if GetEmbeddings ignores the token.
                    cancellationToken.ThrowIfCancellationRequested();
                    single[ 0 ] = chunks[ index ];
                    float[][] vectors = GetEmbeddings( single, cancellationToken );
                    results[ index ] = new EncodedChunk( single[ 0 ], vectors[ 0 ] );
                }
            }

            return results;
        }
        catch ( Exception exception ) when ( ( exception is OperationCanceledException || cancellationToken.IsCancellationRequested ) && returnPartialOnCancel )
        {
            // This is reached only when returnPartialOnCancel is true and the exception is an
            // OperationCanceledException or the token was signalled. Any other exception
            // propagates.
            return results.Where( result => result.Vector is not null ).ToArray();
        }
    }

    /// <summary> 切割 TXT 原文本，并返回索引得到的切块文本和向量 </summary>
    public EncodedChunkWithHeader[] EmbedChunks( string text, Func<string, ChunkWithHeader> chunkFactory, int chunkSize = 500, int overlap = 100, bool oneByOne = true, int maxChunks = 2147483647, bool returnPartialOnCancel = false, CancellationToken cancellationToken = default )
    {
        ChunkWithHeader[] chunks = SplitText( text, ' ', chunkSize, overlap, maxChunks ).Select( chunkFactory ).ToArray();
        EncodedChunkWithHeader[] results = new EncodedChunkWithHeader[ chunks.Length ];

        try
        {
            if ( !oneByOne )
            {
                // Only the a text of each factory-built chunk is embedded. Its b value is copied
                // unchanged into the result.
                float[][] vectors = GetEmbeddings( chunks.Select( chunk => chunk.a ).ToArray(), cancellationToken );
                for ( int index = 0; index < results.Length; index++ )
                {
                    results[ index ] = new EncodedChunkWithHeader( chunks[ index ].a, vectors[ index ], chunks[ index ].b );
                }

                return results;
            }
            else
            {
                string[] single = new string[ 1 ];
                for ( int index = 0; index < chunks.Length; index++ )
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    single[ 0 ] = chunks[ index ].a;
                    float[][] vectors = GetEmbeddings( single, cancellationToken );
                    results[ index ] = new EncodedChunkWithHeader( chunks[ index ].a, vectors[ 0 ], chunks[ index ].b );
                }
            }

            return results;
        }
        catch ( Exception exception ) when ( ( exception is OperationCanceledException || cancellationToken.IsCancellationRequested ) && returnPartialOnCancel )
        {
            return results.Where( result => result.Vector is not null ).ToArray();
        }
    }


    /// <summary>
    ///     将较大的 TXT 文档切割为较小的切块
    /// </summary>
    public static List<string> SplitText( string text, char separator = ' ', int chunkSize = 500, int overlap = 100, int maxChunks = 2147483647 )
    {
        // Words are split on newline, carriage return and space only, with empty entries dropped.
        // The separator parameter is used only when words are joined back into chunks.
        string[] words = text.Split( [ '\n', '\r', ' ' ], StringSplitOptions.RemoveEmptyEntries );
        return SplitWords(words, separator, chunkSize, overlap, maxChunks );
    }

    private static List<string> SplitWords( IEnumerable<string> words, char separator, int chunkSize, int overlap, int maxChunks )
    {
        List<string> chunks = [];
        List<string> window = [];
        int length = 0;
        using IEnumerator<string> enumerator = words.GetEnumerator();
        while ( enumerator.MoveNext() )
        {
            string word = enumerator.Current;
            int wordLength = word.Length;

            // Length counts characters plus one separator between words. With chunkSize 10 and
            // overlap 4, the words aaa, bbb, ccc and dd produce the chunks "aaa bbb" and "bbb ccc
            // dd".
            if ( length + wordLength + ( window.Count > 0 ? 1 : 0 ) > chunkSize && window.Count > 0 )
            {
                string chunk = string.Join( separator, window );
                if ( !string.IsNullOrWhiteSpace( chunk ) )
                {
                    chunks.Add( chunk );
                }

                // Words are dropped from the front until at most overlap characters remain, so the
                // tail of the emitted chunk starts the next one. In the example, removing aaa
                // brings the length from 7 to 3.
                while ( length > overlap )
                {
                    length -= window[ 0 ].Length + ( window.Count > 1 ? 1 : 0 );
                    window.RemoveAt( 0 );
                }

                // This loop makes room for the incoming word. A word longer than chunkSize empties
                // the window and becomes an oversized chunk on its own.
                while ( length + wordLength + ( window.Count > 0 ? 1 : 0 ) > chunkSize && length > 0 )
                {
                    length -= window[ 0 ].Length + ( window.Count > 1 ? 1 : 0 );
                    window.RemoveAt( 0 );
                }
            }

            window.Add( word );
            length += wordLength + ( window.Count > 1 ? 1 : 0 );

            // Reading stops once more than maxChunks chunks have been collected, and the pending
            // window is discarded.
            if ( chunks.Count > maxChunks )
            {
                return chunks;
            }
        }

        // The remaining window, which may overlap the previous chunk, becomes the last chunk
        // unless it is blank.
        string last = string.Join( separator, window );
        if ( string.IsNullOrWhiteSpace( last ) is false )
        {
            chunks.Add( last );
        }

        return chunks;
    }
}

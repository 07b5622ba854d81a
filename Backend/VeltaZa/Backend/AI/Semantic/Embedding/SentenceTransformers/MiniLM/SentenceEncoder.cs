/*
 * Turns sentences into fixed-length float embedding vectors by running a transformer model through
 * ONNX Runtime. The constructors load the session once. Each encode call then tokenizes the batch,
 * packs token ids and attention masks into zero-padded row-major [batch, tokens] arrays, and runs
 * the model either synchronously (EncodeCore) or asynchronously (EncodeCoreImplAsync). Both paths
 * pass the [batch, tokens, Dim] output to Convert, which mean-pools over tokens, L2-normalizes and
 * copies one Dim-length vector per sentence. The session and its options are shared by all calls
 * and released together in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Collections.Pooled;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Priravio.Diagnostics;
using VeltaZa.AI;
using VeltaZa.AI.Onnx;
using VeltaZa.AI.Tokenization;

namespace VeltaZa.Backend.AI.Semantic.Embedding.SentenceTransformers.MiniLM
{
    internal sealed class SentenceEncoder : IDisposable
    {
        private readonly PreTrainedTokenizer tokenizer;

        public SentenceEncoder(PreTrainedTokenizer tokenizer, EmbeddingModelLocation modelLocation, GpuInfo gpu = null)
        {
            // The session, and the options it was built with, come from one load result, so
            // Dispose can release both as a pair.
            var onnxModelPath = modelLocation.GetOnnxModelPath();

            loadResult = OnnxModelUtility.CreateSession(onnxModelPath, gpu?.DeviceId);

            sessionOptions = loadResult.SessionOptions;
            ConfigureSessionHeaderLogging(sessionOptions);

            session = loadResult.Session;
            this.tokenizer = tokenizer;
            // Every output the model declares is requested by name, while the input names are
            // fixed and must match the order of the input values built in EncodeCoreImplAsync.
            captrue_output_tensor_name = session.OutputMetadata.Keys.ToArray();
            run_input_tensor_names = ["input_ids", "attention_mask"];
        }

        /// <summary>The encoder of the semantic model's files, with the cached tokenizer of their vocabulary.</summary>
        public SentenceEncoder(SemanticModelFiles modelFiles, SemanticModelCache modelCache, GpuInfo gpu = null)
            : this(modelCache.GetTokenizer(modelFiles), modelFiles.Location, gpu)
        {
        }

        public float[][] Encode(string[] sentences, CancellationToken cancellationToken) => GetEmbedding(sentences, cancellationToken);

        private void ConfigureSessionHeaderLogging(SessionOptions sessionOptions)
        {
        }

        /// <summary>
        /// Builds options with warning-level logging, the CPU memory arena disabled and all graph
        /// optimizations enabled; when a GPU index is given it first tries to add the DirectML
        /// provider for that device.
        /// </summary>
        public static SessionOptions ConfigureSessionOptions(int? gpu = null)
        {
            var sessionOptions = new SessionOptions()
            {
                LogSeverityLevel = OrtLoggingLevel.ORT_LOGGING_LEVEL_WARNING,
                EnableCpuMemArena = false,
            };
            if (gpu != null)
            {
                try
                {
                    sessionOptions.AppendExecutionProvider_DML(gpu.Value);
                }
                catch (Exception)
                {
                }
            }


            sessionOptions.GraphOptimizationLevel = GraphOptimizationLevel.ORT_ENABLE_ALL;
            return sessionOptions;
        }

        public void Dispose()
        {
            // The options are disposed before the session, so neither may be used afterwards; the
            // encode methods check the options handle before running.
            sessionOptions.Dispose();
            session.Dispose();
        }

        public async Task<float[][]> GetEmbeddingAsync(string[] sentences, CancellationToken cancellationToken = default)
        {
            // Each text becomes a Sentence with 0 as its second argument, and only the vectors are
            // returned, in the order Convert produces them.
            return (await EncodeAsync(sentences.Select(sentence => new Sentence(sentence, 0)).ToArray())).Select(pair => pair.Embedding).ToArray();
        }

        public float[][] GetEmbedding(string[] sentences, CancellationToken cancellationToken = default) => 
            EncodeCore(sentences.Select(sentence => new Sentence(sentence, 0)).ToArray())
                .Select(pair => pair.Embedding)
                .ToArray();

        /// <summary> Blocking variant (synchronous ONNX Run). </summary>
        public PooledList<SentenceAndVector> EncodeCore(IEnumerable<Sentence> sentences)
        {
            if (sessionOptions.IsInvalid)
                throw new ApplicationException("Semantic Onnx Session state invalid");

            var localSession = session;

            // Tokenization gives the batch size (one row per sentence) and the longest token
            // length, which becomes the padded width of every row.
            using var tokenized = TokenizationExtensions.Tokenize(sentences, tokenizer);

            var batchCount = tokenized.BatchCount;
            var maxTokenLength = tokenized.MaxTokenLength;
            var batchSize = batchCount;
            var tokenCount = maxTokenLength;
            Assertion.Assert(tokenCount == maxTokenLength);

            // Example: 2 sentences with a longest length of 10 give 20 slots; row 0 fills slots 0
            // to 9 and row 1 fills slots 10 to 19.
            var totalCount = maxTokenLength * batchCount;

            var input_ids = new long[totalCount];
            var attention_mask = new long[totalCount];

            // UNUSED now. possible: different models, sentence pair problem
            var token_type_ids = new long[0];

            using var infos = tokenized.TokenInfos.ToPooledList();

            // Rows are copied at i * tokenCount. Slots past a shorter sentence's tokens keep the
            // array's default 0, so padding has id 0 and mask 0.
            for (int i = 0; i < infos.Count; i++)
            {
                var offset = i * tokenCount;
                var tokenInfo = infos[i];

                tokenInfo.InputIds.CopyTo(input_ids, offset);
                tokenInfo.AttentionMask.CopyTo(attention_mask, offset);
            }

            // Both tensors wrap the filled arrays with shape [batchSize, tokenCount].
            Span<int> dimensions = new[] { batchSize, tokenCount };
            NamedOnnxValue[] inputs =
            [
                NamedOnnxValue.CreateFromTensor("input_ids", new DenseTensor<long>(input_ids, dimensions)),
                NamedOnnxValue.CreateFromTensor("attention_mask", new DenseTensor<long>(attention_mask, dimensions)),
            ];

            using (RunOptions runOptions = new RunOptions())
            {
                // Run the inference.
                using var outputs = localSession.Run(inputs, captrue_output_tensor_name, runOptions);

                // Only the first returned output is read; it must be a float tensor of shape
                // [batch, tokens, Dim].
                var outputVectors = ((DenseTensor<float>)outputs.First().Value).Buffer;
                // With the example above, the buffer holds 2 * 10 * 768 = 15360 floats.
                Assertion.Assert(outputVectors.Length == batchCount * maxTokenLength * Dim);

                ReadOnlySpan<int> resultShape = stackalloc[] { batchSize, tokenCount, Dim };

                var result = Convert(outputVectors.Span, resultShape, infos, batchCount);

                return result;
            }
        }

        /// <summary>Async variant: performs embedding values extraction. </summary>
        public async Task<PooledList<SentenceAndVector>> EncodeAsync(IEnumerable<Sentence> sentences)
        {
            if (sessionOptions.IsInvalid)
                throw new ApplicationException("Semantic Onnx Session state invalid");

            // The same options-handle check as the blocking path runs before the asynchronous work
            // starts.
            return await EncodeCoreImplAsync(sentences, session);
        }

        private async Task<PooledList<SentenceAndVector>> EncodeCoreImplAsync(IEnumerable<Sentence> sentences, InferenceSession localSession)
        {
            using var tokenized = TokenizationExtensions.Tokenize(sentences, tokenizer);

            var batchCount = tokenized.BatchCount;
            var maxTokenLength = tokenized.MaxTokenLength;
            var batchSize = batchCount;
            var tokenCount = maxTokenLength;
            Assertion.Assert(tokenCount == maxTokenLength);

            var totalCount = maxTokenLength * batchCount;

            var input_ids = new long[totalCount];
            var attention_mask = new long[totalCount];

            // UNUSED now. possible: different models, sentence pair problem
            long[] token_type_ids = null;

            using var infos = tokenized.TokenInfos.ToPooledList();

            for (int i = 0; i < infos.Count; i++)
            {
                var offset = i * tokenCount;
                var tokenInfo = infos[i];

                tokenInfo.InputIds.CopyTo(input_ids, offset);
                tokenInfo.AttentionMask.CopyTo(attention_mask, offset);
            }

            using var runOptions = new RunOptions();

            using OrtValue inputIdOrtValue =
                OrtValue.CreateTensorValueFromMemory(input_ids, [batchCount, maxTokenLength]);

            using OrtValue attentionOrtValue =
                OrtValue.CreateTensorValueFromMemory(attention_mask, [batchCount, maxTokenLength]);

            OrtValue[] inputs = [inputIdOrtValue, attentionOrtValue];

            using OrtValue destination =
                OrtValue.CreateAllocatedTensorValue(
                    OrtAllocator.DefaultInstance,
                    TensorElementType.Float,
                    [batchCount, maxTokenLength, Dim]);

            await localSession.RunAsync(runOptions, run_input_tensor_names, inputs, captrue_output_tensor_name, new ReadOnlyList<OrtValue>(destination));

            // The span reads from destination's native memory, so Convert must finish before the
            // using declarations dispose destination.
            var outputVectors = destination.GetTensorDataAsSpan<float>();
            Assertion.Assert(outputVectors.Length == batchCount * maxTokenLength * Dim);

            ReadOnlySpan<int> resultShape = stackalloc[] { batchSize, tokenCount, Dim };

            var result = Convert(outputVectors, resultShape, infos, batchCount);

            return result;
        }

        /// <summary>
        /// Turns the raw per-token output into one unit-length vector per sentence. Mean pooling
        /// uses the attention data in tokenInfos with a 1e-9 epsilon, and L2 normalization uses a
        /// 1e-12 epsilon, so neither divides by zero.
        /// </summary>
        private static PooledList<SentenceAndVector> Convert(ReadOnlySpan<float> outputVectors, ReadOnlySpan<int> tensorDimension, PooledList<TokenizationInfo> tokenInfos, int batch_size)
        {
            float[] vector = default;
            int count = default;

            var tensor = SentenceExtensions.NormalizeL2(SentenceExtensions.MeanPooling(outputVectors, tensorDimension, tokenInfos, 1e-9f), 1e-12f);

            PooledList<SentenceAndVector> result = PooledListFactory.Create<SentenceAndVector>(batch_size);
            // Each row i of the pooled tensor is copied into a new Dim-length array and paired
            // with the sentence from token info i, so results follow the tokenization order.
            for (int i = 0; i < batch_size; i++)
            {
                vector = new float[Dim];

                for (count = 0; count < Dim; count++)
                    vector[count] = tensor[i, count];

                var tokenInfo = tokenInfos[i];
                result.Add(new SentenceAndVector(Sentence.From(tokenInfo.Sentence), vector));
            }

            return result;
        }

        /// <summary>
        /// Tokenizes the sentences into TokenizationInfo entries, taking the first entry's id
        /// length as the token count. At least one sentence is required, because it reads entry 0.
        /// </summary>
        private (int batchCount, int tokenCount, IEnumerable<TokenizationInfo> tokenInfos) GetChunkMemoryAndLength(IEnumerable<Sentence> sentences, ITokenizer tokenizer)
        {
            var sentenceArray = sentences.ToArray();
            var index = 0;

            TokenizationInfo[] tokenizationInfos = tokenizer
                .Encode(sentenceArray.Select(sentence => sentence.Fragment.Text))
                .Select(encoded => new TokenizationInfo(encoded.Item1, encoded.Item3, encoded.Item2, sentenceArray[index++]))
                .ToArray();

            var batchCount = tokenizationInfos.Length;
            var tokenCount = tokenizationInfos[0].InputIds.Length;

            IEnumerable<TokenizationInfo> result = tokenizationInfos;
            return (batchCount, tokenCount, result);
        }

        private readonly SessionOptions sessionOptions;
        private readonly InferenceSessionLoadResult loadResult;
        private readonly InferenceSession session;

        const EmbeddingModelKind location_default = EmbeddingModelKind.MiniLM;
        const int seq_length_max = 384;
        /// <summary>
        /// This is the vector width of every result and the last dimension expected in every model
        /// output tensor.
        /// </summary>
        public const int Dim = 768;
        const int seq_length_dim_max = 512;
        private readonly string[] captrue_output_tensor_name;
        private readonly string[] run_input_tensor_names;
    }
}

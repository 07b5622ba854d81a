// Aliases of the face recognition and semantic parts (helper face).

// The "not initialized" exception of the face predictor providers is 016's NotInitializedException.
global using NotInitException = Priravio.Startup.Init.NotInitializedException;

// 035 semantic chunking (ITextEmbeddingService): the chunk records.
global using gh_eval_a7o = VeltaZa.Backend.AI.Semantic.EncodedChunk;
global using gh_eval_a7p = VeltaZa.Backend.AI.Semantic.EncodedChunkWithHeader;
global using gh_eval_a7q = VeltaZa.Backend.AI.Semantic.ChunkWithHeader;
// 035's pgvector column type of the text span map (gh_eval_a8y) is 031's float[] <-> vector user type.
global using ExternalEmbeddingVectorType = NHibernate.Dialect.VectorUserType;

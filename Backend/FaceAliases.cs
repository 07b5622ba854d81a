// Aliases of the face recognition and semantic parts.

// The "not initialized" exception of the face predictor providers is 016's NotInitializedException.
global using NotInitException = Priravio.Startup.Init.NotInitializedException;

// 035 semantic chunking (ITextEmbeddingService): the chunk records.
// 035's pgvector column type of the text span map (TextSpanEmbeddingMap) is 031's float[] <-> vector user type.
global using ExternalEmbeddingVectorType = NHibernate.Dialect.VectorUserType;

// Aliases of the semantic text search.

// 035's PredicationTester (namespace VeltaZa.Backend.AI.Semantic) runs the one sentence encoder of 035.
global using SentenceEncoder = VeltaZa.Backend.AI.Semantic.Embedding.SentenceTransformers.MiniLM.SentenceEncoder;

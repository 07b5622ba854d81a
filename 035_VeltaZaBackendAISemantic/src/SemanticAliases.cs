// Obfuscated names of the semantic store (helper ai3).
global using gh_eval_a8y = VeltaZa.Backend.AI.Semantic.TextSpanEmbeddingMap;

namespace VeltaZa.Backend.AI.ImageRecognition;

/// <summary>
/// 表示不携带任何成员的嵌入知识标记。
/// </summary>
internal record LasEmbeddingKnowledge;

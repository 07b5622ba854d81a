/*
 * Pairs a knowledge identifier with its content text and an integer last span sequence.
 */
using VeltaZa.Backend.Entities;
using Priravio.Data;


///<summary>
/// 知识项的向量化嵌入信息
///</summary>
internal record LasEmbeddingKnowledge
{
    public string KnowledgeId { get; set; }

    public ContentTextInfo ContentTextInfo { get; set; }

    public int LastSpanSequence { get; set; }
}

/*
 * Wraps knowledge search output: each item pairs a payload of type T with its block group, items
 * gather into a result tied to the query that produced them, and a prompt wraps such a result. The
 * DTO types mirror items and results with a DTO block group and without the query.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.FileSearch.Semantic
{
    internal class KnowledgeItem<T>
    {
        public KnowledgeItem(T knowledge, KnowledgeBlockGroup blockGroup)
        {
            Knowledge = knowledge;
            BlockGroup = blockGroup;
        }

        public T Knowledge { get; set; }

        public KnowledgeBlockGroup BlockGroup { get; set; }
    }

    internal class KnowledgeItemDto<T>
    {
        public KnowledgeItemDto(T knowledge, KnowledgeBlockGroupDto blockGroup)
        {
            Knowledge = knowledge;
            BlockGroup = blockGroup;
        }

        public T Knowledge { get; set; }

        public KnowledgeBlockGroupDto BlockGroup { get; set; }
    }

    [DebuggerDisplay("Query = {Query}, Items = {Items}")]
    internal class KnowledgeSearchResult<T>
    {
        /// <summary>
        /// Total defaults to null when omitted; nothing here ties it to Items.Count.
        /// </summary>
        public KnowledgeSearchResult(KnowledgeQuery query, IList<KnowledgeItem<T>> items, int? total = default)
        {
            Query = query;
            Items = items;
            Total = total;
        }

        public KnowledgeQuery Query { get; set; }

        public IList<KnowledgeItem<T>> Items { get; set; }

        /// <summary>
        /// Get-only, so Total is fixed at construction while Query and Items stay settable.
        /// </summary>
        public int? Total { get; }
    }

    internal class KnowledgeResultDto<T>
    {
        /// <summary>
        /// Internal constructor, so only code in this assembly can create instances.
        /// </summary>
        internal KnowledgeResultDto(IList<KnowledgeItemDto<T>> items, int? total)
        {
            Items = items;
            Total = total;
        }

        public IList<KnowledgeItemDto<T>> Items { get; set; }

        public int? Total { get; set; }
    }

    internal class KnowledgePrompt<T>
    {
        public KnowledgePrompt(string prompt, KnowledgeSearchResult<T> result)
        {
            Prompt = prompt;
            Result = result;
        }

        public string Prompt { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string? Answer { get; set; }

        public KnowledgeSearchResult<T> Result { get; set; }
    }
}

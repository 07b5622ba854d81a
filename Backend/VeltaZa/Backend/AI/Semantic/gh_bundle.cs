/*
 * Extension methods that turn one family of semantic-search objects into matching DTO shapes by
 * copying fields and walking nested structures. A group holds blocks, and each block pairs a range
 * with an array of spans. Block sequences are mapped lazily, and the group mappers turn them into
 * arrays.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic;

internal static class DtoMappingExtensions
{
    public static gh_eval_a9h<gh_eval_awk> Map(this gh_eval_a9g<gh_eval_awk> source) => new gh_eval_a9h<gh_eval_awk>(source.eval_a, source.eval_c.Map());
    public static gh_eval_a78 Map(this gh_eval_a79 source) => new (source.QueryText, source.KnowledgeIds);
    public static gh_eval_a9p Map(this gh_eval_a9o source) => new (source.a.Map (), source.b.Map ());
    public static gh_eval_a95 Map(this gh_eval_a9y source) => new (source.Text);
    public static gh_eval_a9y Map(this gh_eval_a95 source) => new (source.Text);
    /// <summary>
    /// Each element of b is mapped, and ToArray builds a new array. c is passed through unchanged.
    /// </summary>
    public static gh_eval_a9f<T> Map<T>(this gh_eval_a9e<T> source) where T : gh_eval_awk => new (source.b.Select(item => item.Map()).ToArray(), source.c);
    public static gh_eval_a9d<T> Map<T>(this gh_eval_a9c<T> source) where T : gh_eval_awk
    {
        gh_eval_a9s group = source.eval_b.Map();

        return new gh_eval_a9d<T>(source.eval_a, group);
    }

    public static gh_eval_a9s Map(this gh_eval_a9r source)
    {
        IEnumerable<gh_eval_a9p> blocks = source.eval_c.Map();

        return new gh_eval_a9s(source.eval_b, blocks.ToArray());
    }

    /// <summary>
    /// Builds each group DTO from the item's eval_b only; the item's eval_a is dropped. ToArray
    /// maps every block when this method is called.
    /// </summary>
    public static gh_eval_a9s[] ToBlockGroupDtos<T>(this IEnumerable<gh_eval_a9c<T>> source) where T : gh_eval_awk 
        => (from blockGroup in source
            let blockDtos = blockGroup.eval_b.eval_c.Map()
            select new gh_eval_a9s(blockGroup.eval_b.eval_b, blockDtos.ToArray())).ToArray();

    /// <summary>
    /// A deferred query: nothing is mapped until the result is enumerated, and each enumeration
    /// maps every block again.
    /// </summary>
    public static IEnumerable<gh_eval_a9p> Map(this IEnumerable<gh_eval_a9o> source) 
        => from block in source
           let range = block.a
           let spans = block.b
           let spanDtos = spans.Map()
           select Map(range, spanDtos);

    public static gh_eval_a9p Map(gh_eval_a92 range, gh_eval_a9v[] spanDtos) => new (range.Map (), spanDtos);

    public static gh_eval_a9v[] Map(this gh_eval_a9u[] spans) => spans.Select(s => s.Map()).ToArray();
    public static gh_eval_a9v Map(this gh_eval_a9u source) => new (source.b, source.eval_c, source.eval_d, source.e, source.eval_a);
    public static gh_eval_a93 Map(this gh_eval_a92 source) => new (source.eval_b(), source.eval_a());
    /// <summary>
    /// When Keywords is null, the null-conditional operator passes a null keyword array, not an
    /// empty one.
    /// </summary>
    public static gh_eval_a9x Map(this gh_eval_bas source) => new (source.Filter, source.Keywords?.Select(keyword => keyword.Text).ToArray());
}

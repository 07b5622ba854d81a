/*
 * Declares a contract yielding image tags as a sequence of TagLine lists.
 */
using VeltaZa.AI.Semantic.Tagging.Projection;

namespace VeltaZa.AI.Semantic.Shared;

public interface ITagResolverAppService
{
    IEnumerable<IList<TagLine>> GetImageTags();
}

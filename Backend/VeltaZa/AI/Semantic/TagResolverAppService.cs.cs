/*
 * Turns the tag vocabularies of the injected image predictor providers into plain tag lists, one
 * list per entry that each provider's GetTagLines returns. Each entry's value becomes a list of
 * TagLine built from its code and translations.
 */
using VeltaZa.AI.Semantic.Tagging.Projection;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Semantic.Shared;
using VeltaZa.AI.Semantic.Tagging;
using Priravio.Json;
using System.Collections.Concurrent;
using AutoMapper;
using TagLine = VeltaZa.AI.Semantic.Tagging.Projection.TagLine;

namespace VeltaZa.AI.Semantic;

internal class TagResolverAppService : ITagResolverAppService, IRemoteService
{
    private readonly IImagePredictorProvider[] _imagePredictorProviders;

    public TagResolverAppService(IImagePredictorProvider[] imagePredictorProviders)
    {
        _imagePredictorProviders = imagePredictorProviders;
    }

    /// <summary>
    /// V2 image tags, one list per model.
    /// </summary>
    public IEnumerable<IList<TagLine>> GetImageTags()
    {
        // The method is an iterator, so providers are queried only when the caller enumerates, and
        // in array order.
        foreach (var provider in _imagePredictorProviders)
        {
            foreach (var tagLines in provider.GetTagLines())
            {
                yield return tagLines.Value.Select(x => new TagLine(x.TagCode, x.Translations)).ToList();
            }
        }
    }
}

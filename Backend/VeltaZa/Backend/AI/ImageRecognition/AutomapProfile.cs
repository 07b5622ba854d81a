/*
 * Registers AutoMapper conversions from predictor results to image prediction items, each built by
 * a static Map method; null tags on a prediction stay null rather than becoming an empty sequence.
 */
using AutoMapper;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace VeltaZa.Backend.AI.ImageRecognition;

internal class AutomapProfile : Profile {
    public AutomapProfile() {
        _ = this.CreateMap<TagItem, ImageTagItem>()
         .ConstructUsing(src => Map(src));

        _ = this.CreateMap<ImagePredictResult, ImagePredictItem>()
                         .ConstructUsing(src => Map(src));
    }

    public static ImagePredictItem Map(ImagePredictResult source) {
        var tags = source.Tags;
        return new ImagePredictItem(tags == null ? null : tags.Select(Map));
    }

    public static ImageTagItem Map(TagItem source) {
        return new ImageTagItem(source.TagCode, source.Ratio, source.Translation);
    }
}

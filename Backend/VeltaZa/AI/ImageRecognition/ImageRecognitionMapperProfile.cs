using AutoMapper;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Copies a prediction result (its tags into a list of their own) so that it outlives the predictor's result.
/// </summary>
internal class ImageRecognitionMapperProfile : Profile
{
    public ImageRecognitionMapperProfile()
    {
        CreateMap<ImagePredictResult, ImagePredictResult>()
            .ConstructUsing(source => new ImagePredictResult(source.Tags == null ? new List<TagItem>() : source.Tags.ToList()))
            .ForAllMembers(member => member.Ignore());
    }
}

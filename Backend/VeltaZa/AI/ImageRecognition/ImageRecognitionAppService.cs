/*
 * Tags images over HTTP by picking a tag predictor from the plugin manager, either by the
 * requested type or the current one. It runs that predictor on an uploaded file or on a path and
 * returns a mapped result. Both tagging methods use GetPredictor and default the threshold to 0.2
 * when none is given.
 */
using System;
using System.Threading.Tasks;
using NHibernate;
using Priravio.ErrorHandling;
using Priravio.Redux;
using Priravio.ServiceConvention;
using VeltaZa.AI.ImageRecognition.Predictor.API;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.Common;
using IServiceProvider = System.IServiceProvider;

namespace VeltaZa.AI.ImageRecognition;

using Predictor;

[Ioc]
[ServiceAbility(ServiceAbilityKey.HttpApiWithFirstInterface)]
internal class ImageRecognitionAppService(IServiceProvider serviceProvider, ImageTaggerPluginManager providerManager) : AppServiceWithUow(serviceProvider)
{
    private ImageTaggerPluginManager _providerManager = providerManager;
    


    public void LoadModelPlugins()
    {
        
    }
    public async Task<ImagePredictResult> GenerateTagsByFile(IOFormFile file, string? type = null, float? threshold = null)
    {
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }
        
        IImageTagPredictor predictor = GetPredictor(type);
        
        using MemoryStream stream = new MemoryStream();
        
        await using Stream httpStream = file.OpenReadStream();
        
        await httpStream.CopyToAsync(stream);
        // Rewind after the copy, or the predictor would start reading at the end of the buffer and
        // see no data.
        stream.Position = 0;
        
        using ImagePredictResult result = predictor.Predict(stream, threshold ?? .2f);
        // The original result is disposed when the method returns, so the caller gets the mapper's
        // output instead.
        return objectMapper.Map<ImagePredictResult, ImagePredictResult>(result);
    }
    
    public async Task<ImagePredictResult> GenerateTags(EmbeddingModel model)
    {
        IImageTagPredictor predictor = GetPredictor(model.Type);
        using ImagePredictResult result = predictor.Predict(model.Path, model.Threshold ?? .2f);
        return objectMapper.Map<ImagePredictResult, ImagePredictResult>(result);
    }
    
    private IImageTagPredictor GetPredictor(string? type)
    {
        // Null and empty types both fall back to the manager's current predictor.
        var predictor = type is { Length: > 0 } ? _providerManager.GetImageTagPredictor(type) : _providerManager.GetCurrentPredict();
        
        if (predictor == null)
        {
            // A type with no predictor becomes a user-facing error that names the type.
            throw new UserFriendlyException($"Predictor {type} not found");
        }
        return predictor;
    }
    public IEnumerable<ImageTaggerDefinition> GetModelDefs()
    {
        return _providerManager.GetDefinitions();
    }
}

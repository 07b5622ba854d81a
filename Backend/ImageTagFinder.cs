/*
 * Answers tag queries from an index that maps each provider and model pair to its set of tags. The
 * constructor takes the providers from the registry, InitAsync builds the index, and every query
 * method throws until it has run. A search context that names sources limits the lookup to their
 * configured models; otherwise every model is searched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI;
using VeltaZa.AI.ImageRecognition;
using VeltaZa.Backend.FileSystem;




internal    class ImageTagFinder : IRecognitionTagFinder, IAsyncInitService {
	private readonly VeltaZa.AI.ImageRecognition.Predictor.API.V2.IImagePredictorProvider[] providers;

	/// <summary>
	/// Null until InitAsync runs; keys come from TagModel.GetKey() on the extension name and the
	/// model name.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<string>> tagsByModel;

    private readonly ImageRecognitionPredictorRegistry providerSource;

    public ImageTagFinder(ImageRecognitionPredictorRegistry providerSource)
    {
		this.providerSource = providerSource;
		providers=providerSource.GetProviders();
    }


	/// <inheritdoc />
    public Task InitAsync(IServiceScopeContext context)
	{
		providerSource.GetOptionsVersion(); // the providers take the current options (they are initialized) before their tags are read
		this.tagsByModel= BuildTagIndex(providers);
        return  Task.CompletedTask;
	}


    static   Dictionary<string, HashSet<string>> BuildTagIndex(IImagePredictorProvider[] imagePredictorProviders)
    {
        var index = new Dictionary<string, HashSet<string>>(imagePredictorProviders.Length);
        foreach (var imagePredictorProvider in imagePredictorProviders)
		{
            foreach (KeyValuePair<VeltaZa.AI.Predictor.API.ModelName, IList<TagLine>> tagLineItem in imagePredictorProvider.GetTagLines())
			{
                int count = tagLineItem.Value.Count;
                // Leaves about 10% headroom, so 50 tag lines give a capacity of 55.
                var set = new HashSet<string>(count + (int)(count * 0.1));

                foreach (var tagLine in tagLineItem.Value)
				{
                    // A line with translations adds every translation but not its code; only lines
                    // without translations add the tag code.
                    if (tagLine.Translations != null && tagLine.Translations.Length > 0)
                        foreach (var s in tagLine.Translations)
                        {
                            set.Add(s);
						}
                    else
                        set.Add(tagLine.TagCode);
                }

                var modelName= new TagModel(ImageRecognitionPredictorRegistry.GetExtensionName(imagePredictorProvider),(string)tagLineItem.Key);
                // Add throws if two provider and model pairs yield the same key.
                index.Add(modelName.GetKey(), set);
			}
		}
		return index;
    }

    static IEnumerable<TagModel> GetModelTypes(FileSystemSource[] configs)
    {
		// Sources with no image recognition options or model types add nothing, so the result can
		// be empty but not null.
		return configs.SelectMany(x => (x.ContentResolveOptions.ImageRecognition?.ModelTypes?.Select(m => new TagModel(m.Extension, m.ModelType)))??Array.Empty<TagModel>());
    }



    /// <inheritdoc />
    public bool HasTag(
        string tag,
        gh_eval_arm searchContext)
    {
        if (tagsByModel == null)
            throw new ComponentNotInitializedException(this.GetType(), "TagFinder not initialized");

        // 先搜索特定模型的缓存
        if (searchContext != null)
        {
            var configs = searchContext.IncludedSources;
            if (configs != null && configs.Length > 0)
            {
                // If sources are given but configure no models, control falls through to the
                // search over all models.
                var modelNames = GetModelTypes(configs)?.ToArray();
                if (modelNames != null && modelNames.Length > 0)
                {
                    foreach (var modelName in modelNames)
                    {
                        // Configured models that are missing from the index are skipped.
                        if (tagsByModel.TryGetValue(modelName.GetKey(), out var imageRecognitionResultItems))
                        {
                            if (!imageRecognitionResultItems.Contains(tag))
                                continue;
                            return true;
                        }
                    }

                    // Once models were named, a miss in all of them is final and the global search
                    // below is not tried.
                    return false;
                }
            }
        }

        // Without a usable context, the tag matches if any model's set holds it.
        var values = tagsByModel.Values;

        using  var enumerator = values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (!enumerator.Current.Contains(tag))
                continue;
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    public bool HasAllTags(
        IEnumerable<string> tags,
        gh_eval_arm searchContext)
    {
        if (this.tagsByModel == null)
            throw new ComponentNotInitializedException(this.GetType(), "TagFinder not initialized");
        // Each tag is checked on its own, so different tags may match in different models; an
        // empty list returns true.
        return tags.All(x => this.HasTag(x, searchContext));
    }

    /// <inheritdoc />
    public bool HasAnyTag(
        IEnumerable<string> tags,
        gh_eval_arm searchContext)
    {
        if (this.tagsByModel == null)
            throw new ComponentNotInitializedException(this.GetType(), "TagFinder not initialized");
        // An empty list returns false, and checking stops at the first tag found.
        return tags.Any(x => this.HasTag(x, searchContext));
    }
}

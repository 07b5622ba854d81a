/*
 * Narrows the database provider base to predictors whose options are plain PredictorOptionsBase,
 * and builds those options from the GPU passed for each provider.
 */
using VeltaZa.AI;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.Predictor
{
    internal abstract class PredictorDBProviderBase<TPredictorProvider, TPredictorModel>
            : PredictorDBProviderBase<TPredictorProvider, TPredictorModel, PredictorOptionsBase>
            where TPredictorProvider : IPredictorProvider<TPredictorProvider, TPredictorModel, PredictorOptionsBase>
    {
        public PredictorDBProviderBase(TPredictorProvider[] providers, PredictorManager parent)
            : base(providers, parent)
        {
        }

        /// <summary>
        /// A null GPU gives null options, not options with a null Gpu; any other GPU is wrapped
        /// unchanged.
        /// </summary>
        protected override PredictorOptionsBase GetOptionsForProvider(GpuInfo provider)
        {
            if (provider is null)
            {
                return null;
            }

            return new PredictorOptionsBase(provider);
        }
    }
}

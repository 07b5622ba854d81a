/*
 * Registers an ONNX-backed face predictor provider as the singleton IFacePredictorProvider when
 * the extension configures its services, and that provider passes its extension's directory and a
 * logger to the ONNX base class.
 */
using System.IO;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.Extensions;
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.AI.FaceRecognition.Provider.Onnx;

namespace InsightFace.FaceRecognition
{
    public class InsightFaceExtension : ExtensionBase
    {
        public override void ConfigureServices(ExtensionServiceConfigurationContext context)
        {
            context.Services.AddSingleton<IFacePredictorProvider, InsightFacePredictorProvider>();
        }
    }

    internal class InsightFacePredictorProvider : OnnxFacePredictorProviderBase
    {
        /// <summary>
        /// The environment is typed to InsightFaceExtension, so the directory passed to the base
        /// class belongs to this extension.
        /// </summary>
        public InsightFacePredictorProvider(IExtensionEnvironment<InsightFaceExtension> extensionEnvironment, ILogger<InsightFacePredictorProvider> logger)
            : base(extensionEnvironment.Directory, logger)
        {

        }
    }
}

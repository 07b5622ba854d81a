/*
 * Builds a file-backed FullOcrModel from a LocalModelDef. Each component path is resolved under
 * rootDirectory/PaddleOCR/<Name>, and the detection, optional classification and recognition parts
 * are then wrapped together. LoadAsync uses the directory helpers itself, so callers that place
 * files use the same layout.
 */
#pragma warning disable
using System;
using System.Threading;
using System.Threading.Tasks;
using Sdcb.OpenVINO.PaddleOCR.Models;
using Sdcb.OpenVINO.PaddleOCR.Models.Details;
using Sdcb.PaddleOCR.Models.Shared;

namespace VeltaZa
{
    class LocalModelLoader
    {
        /// <summary>
        /// Each component folder is the descriptor's Name followed by this suffix inside the model
        /// directory.
        /// </summary>
        const string InferSuffix = "_infer";

        public static String GetModelDirectory(LocalModelDef model, String rootDirectory) {
            return GetModelDirectory(model.Name, rootDirectory);
        }

        public static String GetModelDirectory(String modelName, String rootDirectory) {
            // For example, root "C:\data" with name "chinese-v4" gives
            // "C:\data\PaddleOCR\chinese-v4" on Windows.
            return global::System.IO.Path.Combine(rootDirectory, "PaddleOCR", modelName);
        }

        public static async Task<FullOcrModel> LoadAsync(LocalModelDef model, String rootDirectory, CancellationToken cancellationToken = default) {
            string modelDirectory = GetModelDirectory(model, rootDirectory);
            FileDetectionModel detection = new FileDetectionModel(global::System.IO.Path.Combine(modelDirectory, model.DetModel.Name + InferSuffix), model.DetModel.Version);
            // A null ClsModel yields a null classifier, which is passed to FullOcrModel.
            FileClassificationModel classification = (model.ClsModel == null) ? null : new FileClassificationModel(global::System.IO.Path.Combine(modelDirectory, model.ClsModel.Name + InferSuffix), model.ClsModel.Version);
            // The dictionary is loaded by DictName through SharedUtils, not from the model
            // directory.
            RecognizationModel recognition = new DirectoryRecognizationModel(global::System.IO.Path.Combine(modelDirectory, model.RecModel.Name + InferSuffix), SharedUtils.LoadDicts(model.RecModel.DictName), model.RecModel.Version);
            return new FullOcrModel(detection, classification, recognition);
        }
    }
}

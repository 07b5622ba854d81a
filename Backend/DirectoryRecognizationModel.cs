/*
 * Recognition model that has OpenVINO read its Paddle model file from a directory, and that maps
 * output indices to labels from the list given at construction.
 */
#nullable disable
using Sdcb.OpenVINO.PaddleOCR.Models;
using Sdcb.OpenVINO;
using System.Collections.Generic;

internal class DirectoryRecognizationModel(string directoryPath, IReadOnlyList<string> labels, ModelVersion version) : RecognizationModel(version)
{
    private readonly IReadOnlyList<string> _labels = labels;
    private readonly string _directoryPath = directoryPath;
    public string GetDirectoryPath() { return _directoryPath; }

    public override Model CreateOVModel(OVCore core)
    {
        // The model file name is fixed, so the directory must contain inference.pdmodel.
        return Sdcb.OpenVINO.PaddleOCR.PaddleOVCoreExtensions.ReadDirectoryPaddleModel(core, GetDirectoryPath(), "inference.pdmodel");
    }

    /// <summary>
    /// The index lookup is left to the base overload, using the stored label list.
    /// </summary>
    public override string GetLabelByIndex(int i) => GetLabelByIndex(i, _labels);
}

/*
 * Opens the test image embedded as a manifest resource in the executing assembly.
 */
using System.Reflection;

namespace VeltaZa.AI.ImageRecognition.Predictor;

public class ImageRecognitionUtility
{
    /// <summary>
    /// The caller owns the returned stream; if opening throws, any stream already obtained is
    /// disposed before rethrowing.
    /// </summary>
    public static Stream GetTestImageStream()
    {
        Stream? result = null;
        try
        {
            Assembly.GetExecutingAssembly().GetManifestResourceNames();
            result = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "VeltaZa.AI.ImageRecognition.Predictor.Resources.AddSourceTestImage1.png");
            return result;
        }
        catch
        {
            result?.Dispose();
            throw;
        }
    }
}

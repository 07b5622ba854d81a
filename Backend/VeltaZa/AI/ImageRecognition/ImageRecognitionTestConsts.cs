/*
 * Holds a default model name and absolute Windows directory paths; each later path nests inside
 * the one before it.
 */
namespace VeltaZa.AI.ImageRecognition;

public class ImageRecognitionTestConsts
{
    public const string DefaultModelName = "wd-vs-support-dml";

    public const string ExtensionsBaseDir = @"O:\code\veltaza\backend\src\Project\VeltaZa.Backend.Application\bin\Debug\App_Data\Resource\Extensions";
    public const string WdModelBaseDir = @"O:\code\veltaza\backend\src\Project\VeltaZa.Backend.Application\bin\Debug\App_Data\Resource\Extensions\Wd14.ImageRecognition.Predictor\backend\models";
    /// <summary>
    /// This path is WdModelBaseDir followed by DefaultModelName.
    /// </summary>
    public const string WdModelDir = @"O:\code\veltaza\backend\src\Project\VeltaZa.Backend.Application\bin\Debug\App_Data\Resource\Extensions\Wd14.ImageRecognition.Predictor\backend\models\wd-vs-support-dml";
}

using System.IO;
using System.Threading.Tasks;
using OpenCvSharp;
using Sdcb.OpenVINO.PaddleOCR;
using VeltaZa;

namespace Module.FileContentExtract.FileUpload.Paddle_OCR;

/// <summary>
/// PaddleOCR on one image: the Chinese V4 models from the resource folder (App_Data/Resource/PaddleOCR/...), the image
/// decoded by OpenCV; answers the recognized text.
/// </summary>
internal class PaddleOcrEngine
{
    public async Task<string> Execute(Stream stream)
    {
        using var memory = new MemoryStream();
        await stream.CopyToAsync(memory);
        return await Recognize(memory.ToArray());
    }

    public async Task<string> Execute(string path)
    {
        return await Recognize(await File.ReadAllBytesAsync(path));
    }

    private static async Task<string> Recognize(byte[] image)
    {
        var model = await LocalModelLoader.LoadAsync(LocalModelDef.ChineseV4, ResourcePaths.ResourceRoot);
        using var ocr = new PaddleOcrAll(model)
        {
            AllowRotateDetection = true,
            Enable180Classification = false
        };
        using var mat = Cv2.ImDecode(image, ImreadModes.Color);
        if (mat.Width == 0 || mat.Height == 0)
        {
            return null;
        }
        return ocr.Run(mat).Text;
    }
}

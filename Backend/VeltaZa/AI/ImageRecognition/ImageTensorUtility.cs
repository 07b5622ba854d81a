/*
 * Converts an image into model input of side modelTargetSize without a resize pass. Each output
 * cell samples one source pixel by scaling its row and column indices and truncating toward zero.
 * PrepareTensor fills a [1, H, W, 3] tensor, and PrepareTensorArray fills a flat array with the
 * same row, column, channel layout. Both store raw 0–255 values in B, G, R order. The path
 * overloads just open the file and delegate to the stream versions.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// ImageSharp 更新版的高性能图片处理器
/// </summary>
public static class ImageTensorUtility
{
    public const int Channel = 3;
    public static DenseTensor<float> PrepareTensor(string path, int modelTargetSize)
    {
        using var imageStream = File.OpenRead(path);
        return PrepareTensor(imageStream, modelTargetSize);
    }

    public static DenseTensor<float> PrepareTensor(Stream imageStream, int modelTargetSize)
    {
        //shape: [1(N,), 这两个维度N通常被称为batch dimension（批量维度）. 469(H), 469(W), 3(C,channel)]
        var input = new DenseTensor<float>([1, modelTargetSize, modelTargetSize, Channel]);
        using (var image = Image.Load<Rgba32>(imageStream))
        {
            var imageWidth = image.Width;
            var imageHeight = image.Height;

            // This is the number of source pixels per output pixel; a 938-wide image at target 469
            // gives 2, so output column 10 reads source column 20. The largest sampled index,
            // (int)((size-1)*scale), stays below the source width.
            var widthScale = (float)imageWidth / modelTargetSize;
            var heightScale = (float)imageHeight / modelTargetSize;

            for (var i = 0; i < modelTargetSize/*开始行数*/; i++)
            {
                var h = (int)(i * heightScale);

                for (var j = 0/*from Blank*/; j < modelTargetSize/*end of line*/; j++)
                {
                    var w = (int)(j * widthScale);
                    Rgba32 pixel = image[w, h];
                    // Channel index 0 gets blue and index 2 gets red, matching the B, G, R order
                    // of the flat array version.
                    input[0, i, j, 2] = pixel.R;
                    input[0, i, j, 1] = pixel.G;
                    input[0, i, j, 0] = pixel.B;
                }
            }
            return input;
        }
    }

    public static float[] PrepareTensorArray(string path, int modelTargetSize)
    {
        using var imageStream = File.OpenRead(path);
        return PrepareTensorArray(imageStream, modelTargetSize);
    }

    public static float[] PrepareTensorArray(Stream imageStream, int modelTargetSize)
    {
        var rgbRankSize = modelTargetSize * modelTargetSize * Channel;
        var input = new float[rgbRankSize];
        using (var image = Image.Load<Rgba32>(imageStream))
        {
            var imageWidth = image.Width;
            var imageHeight = image.Height;

            var widthScale = (float)imageWidth / modelTargetSize;
            var heightScale = (float)imageHeight / modelTargetSize;

            // This is the running write position; it advances three per pixel, so pixel (i, j)
            // starts at (i*modelTargetSize + j)*3.
            var inx = 0;
            for (var i = 0; i < modelTargetSize/*开始行数*/; i++)
            {
                var h = (int)(i * heightScale);

                for (var j = 0/*from Blank*/; j < modelTargetSize/*end of line*/; j++)
                {
                    var w = (int)(j * widthScale);
                    Rgba32 pixel = image[w, h];
                    input[inx++] = pixel.B;
                    input[inx++] = pixel.G;
                    input[inx++] = pixel.R;
                }
            }
            return input;
        }
    }


}

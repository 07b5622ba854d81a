/*
 * Turns an image file or stream into a flat float array for model input. The image is decoded as
 * RGBA, stretched to a targetSize by targetSize square, and each pixel's three colour channels are
 * written in row-major, interleaved order, with alpha dropped. The path overload only opens the
 * file and hands the stream to the stream overload. That overload picks the resampler through
 * GetResampler and the channel layout through the two enums.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;
using System.IO;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// ImageSharp 更新版的高性能图片处理器
/// </summary>
class ImageProcessSample
{
    /// <summary>
    /// 图片格式转换为浮点数组（支持流输入）
    /// </summary>
    /// <param name="imagePath">图片文件路径</param>
    /// <param name="targetSize">缩放目标尺寸</param>
    /// <param name="channelOrder">通道顺序（RGB/BGR）</param>
    /// <param name="normalize">是否归一化到[0,1]范围</param>
    /// <param name="interpolation">插值模式</param>
    public static float[] PrepareImageAsArray(
        string imagePath,
        int targetSize,
        ChannelOrder channelOrder = ChannelOrder.RGB,
        bool normalize = true,
        InterpolationMode interpolation = InterpolationMode.Nearest)
    {
        // The file stream stays open until the stream overload returns, then is disposed.
        using var fileStream = File.OpenRead(imagePath);
        return PrepareImageAsArray(fileStream, targetSize, channelOrder, normalize, interpolation);
    }

    /// <summary>
    /// 图片格式转换为浮点数组（支持通道顺序和归一化）
    /// </summary>
    /// <param name="imageStream">图片流</param>
    /// <param name="targetSize">缩放目标尺寸</param>
    /// <param name="channelOrder">通道顺序（RGB/BGR）</param>
    /// <param name="normalize">是否归一化到[0,1]范围</param>
    /// <param name="interpolation">插值模式</param>
    public static float[] PrepareImageAsArray(
        Stream imageStream,
        int targetSize,
        ChannelOrder channelOrder = ChannelOrder.RGB,
        bool normalize = true,
        InterpolationMode interpolation = InterpolationMode.Nearest)
    {
        // Sized for three floats per pixel of the square result; for targetSize 224 that is 150528
        // entries.
        float[] outputArray = new float[targetSize * targetSize * 3];

        // 加载并处理图片
        using var image = Image.Load<Rgba32>(imageStream);
        // Stretch mode ignores aspect ratio, so every row ends up exactly targetSize pixels wide,
        // which the rowOffset arithmetic below relies on.
        image.Mutate(x => x.Resize(new ResizeOptions
        {
            Size = new SixLabors.ImageSharp.Size(targetSize, targetSize),
            Mode = ResizeMode.Stretch,
            Sampler = GetResampler(interpolation)
        }));

        // 高性能像素遍历
        image.ProcessPixelRows(accessor =>
        {
            for (int y = 0; y < accessor.Height; y++)
            {
                Span<Rgba32> pixelSpan = accessor.GetRowSpan(y);
                int rowOffset = y * targetSize * 3;

                for (int x = 0; x < pixelSpan.Length; x++)
                {
                    // Example with targetSize 2: pixel y=1, x=0 gives rowOffset 6 and baseIndex 6,
                    // so its three channels land at indexes 6, 7 and 8.
                    int baseIndex = rowOffset + x * 3;
                    ref Rgba32 pixel = ref pixelSpan[x];

                    // 通道顺序转换
                    switch (channelOrder)
                    {
                        case ChannelOrder.RGB:
                            // With normalize on, a channel value of 255 becomes 1.0 and 0 stays 0;
                            // otherwise the raw 0–255 values are stored.
                            outputArray[baseIndex] = normalize ? pixel.R / 255f : pixel.R;
                            outputArray[baseIndex + 1] = normalize ? pixel.G / 255f : pixel.G;
                            outputArray[baseIndex + 2] = normalize ? pixel.B / 255f : pixel.B;
                            break;

                        case ChannelOrder.BGR:
                            outputArray[baseIndex] = normalize ? pixel.B / 255f : pixel.B;
                            outputArray[baseIndex + 1] = normalize ? pixel.G / 255f : pixel.G;
                            outputArray[baseIndex + 2] = normalize ? pixel.R / 255f : pixel.R;
                            break;
                    }
                }
            }
        });

        return outputArray;
    }

    /// <summary>
    /// Bilinear maps to the triangle filter and Lanczos to Lanczos3; Nearest and any unlisted value
    /// fall back to nearest-neighbour.
    /// </summary>
    private static IResampler GetResampler(InterpolationMode mode) => mode switch
    {
        InterpolationMode.Bilinear => KnownResamplers.Triangle,
        InterpolationMode.Lanczos => KnownResamplers.Lanczos3,
        _ => KnownResamplers.NearestNeighbor
    };

    /// <summary>
    /// 通道顺序枚举
    /// </summary>
    public enum ChannelOrder
    {
        RGB,
        BGR
    }

    /// <summary>
    /// 插值模式枚举
    /// </summary>
    public enum InterpolationMode
    {
        Nearest,    // 最近邻（最快）
        Bilinear,   // 双线性插值
        Lanczos     // Lanczos插值（最高质量）
    }
}

/*
 * Turns image files or streams into float tensors laid out as [N, H, W, C] for an ONNX model. Each
 * image is decoded through SkiaSharp into a 4-byte-per-pixel bitmap. That bitmap is drawn onto a
 * gray-filled canvas of the target size, letterboxed by default. The first three bytes of every
 * pixel are then written as raw 0–255 floats into that image's slot of a flat array. Single-image
 * loads at the default 448×448 reuse a per-thread buffer, while batch loads write into a
 * caller-supplied array that must hold files × width × height × 3 floats.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using SkiaSharp;
using System.Runtime.CompilerServices;
using static System.Single;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// 图像转Tensor工具
/// </summary>
/// <remarks>目前被 wd14Tagger 使用</remarks>
public static class ImageTensorUtility2
{
    /// <summary>
    /// 图片目标宽度
    /// </summary>
    public const int Width = 448;

    /// <summary>
    /// 图片目标高度
    /// </summary>
    public const int Height = 448;

    /// <summary>
    /// 通道数
    /// </summary>
    private const int Channel = 3;
    /// <summary>
    /// Bytes per pixel in the decoded bitmap; only the first three of each four are copied and the
    /// fourth is skipped.
    /// </summary>
    private const int Rgb888xChannel = 4;

    /// <summary>
    /// 图片缩放模式
    /// </summary>
    public enum ResizeMode
    {
        /// <summary>
        /// 按最小比例缩放，黑边填充
        /// <code>
        ///# 1. 比例计算（最关键！）
        ///<code>float scale = Math.min(w/orig_w, h/orig_h); // 仅在宽高比变化时生效</code>
        ///关键：当输入与目标宽高比不同时，取最小缩放比，保证整个图像完全装入目标空间（不拉伸、不裁剪）。
        ///示例：将 1920×1080（16:9） → 640×640：
        ///scale = min(640/1920, 640/1080) = 640/1920 = 0.333
        ///   新尺寸 = 640, 360
        ///# 2. 黑边计算（始终中心对齐）
        ///<code>
        ///dw = (w - new_unpad_w) / 2;  // 水平黑边宽度（左右各一半）
        ///dh = (h - new_unpad_h) / 2;  // 垂直黑边高度（上下各一半）
        ///</code>
        ///关键：※ 注意： (w - new_unpad_w) / 2 如果除不尽是浮点数，OpenCV 中会用 round() 或 floor() 做整数化（取决于版本）
        ///OpenCV 实际地址：https://github.com/ultralytics/ultralytics/blob/45bd8642a9e69c33e90a5f87a5499aa89d02fc84/ultralytics/data/augment.py#L2507
        ///官方模式（auto=False, scaleup=True）源码可理解等效于：
        ///# 扩展：auto=True 和 stride 的作用
        ///YOLO 推理优化：auto=True 允许黑边尺寸略大于填充尺寸
        ///auto=True（推理默认）：
        ///# 在宽高比变化时，确保黑边尺寸能被 stride 整除
        /// 作用：当缩放后的图像尺寸不能整除 stride（如 640/21=30.476）时，黑边高度会增加到能整除（640→672）
        /// 影响：最终图像尺寸可能不是设定尺寸（672×672 而非 640×640）
        /// 适用：YOLO 推理模式，因为卷积计算要求尺寸能整除下采样倍数（YOLOv5/v8最大下采样是32， 1080-360=21被32整除）
        /// auto=False（训练时必须）：
        /// 完全固定输出尺寸为设定值
        /// 适用：训练模式（数据增强）和对输出尺寸有严格要求的场景
        ///</code>>
        /// </summary>
        Letterbox,

        /// <summary>
        /// 完全拉伸至目标尺寸
        /// </summary>
        Stretch,

        /// <summary>
        /// 按最小比例缩放，裁剪填满
        /// </summary>
        Crop
    }

    /// <summary>
    /// Each thread keeps one 448×448×3 (602,112) float array; a tensor built from it shares that
    /// array, so the next default-size load on the same thread overwrites its data.
    /// </summary>
    private static ThreadLocal<float[]> _threadLocalData = new(() => new float[Width * Height * Channel]);
    /// <summary>
    /// Painted before drawing, so letterbox padding reads as 114 in every channel.
    /// </summary>
    private static SKColor _backgroundColor = new(114, 114, 114);

    public static DenseTensor<float> LoadTensor(Stream file, in int width = Width, in int height = Height)
    {
        // Uses the per-thread buffer for the default size, otherwise a new array.
        var imageFloats = GetFloats(width, height);

        // On failure the message carries the stream's seekability, position and length to help
        // diagnosis.
        SKCodec codec = SKCodec.Create(file)
            ?? throw new InvalidDataException("Failed to create SKCodec from image stream. " + GetStreamDebugInfo(file));

        // Batch index 0, so the image fills the buffer from its start.
        Process(codec, imageFloats, width, height, 0);

        // 维度必须为 [N,H,W,C]
        return new DenseTensor<float>(imageFloats, [
            1,
            height,
            width,
            Channel
        ]);
    }

    /// <summary>
    /// 将源流图像转换为固定尽寸的Tensor3/Tensor4
    /// </summary>
    /// <param name="file">源图像文件</param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static DenseTensor<float> LoadTensor(string file, in int width = Width, in int height = Height)
    {
        var floats = GetFloats(width, height);
        // Wraps the single path in an array so the batch routine does the decode, resize and copy.
        ProcessBatch([file], floats, in width, in height);
        return new DenseTensor<float>(floats, [
            1,
            height,
            width,
            3
        ]);
    }

    /// <summary>
    /// The caller's array must hold exactly width × height × 3 floats, checked only by the debug
    /// assertion in ProcessBatch; the returned tensor is built on this same array.
    /// </summary>
    public static DenseTensor<float> LoadTensor(string file, float[] floats, in int width = Width, in int height = Height)
    {
        ProcessBatch([file], floats, in width, in height);
        return new DenseTensor<float>(floats, [
            1,
            height,
            width,
            3
        ]);
    }

    private static float[] GetFloats(int width, int height)
    {
        float[] imageFloats;
        // Only the exact default size may use the shared buffer, since its length is fixed at
        // 448×448×3; any other size allocates a new array on every call.
        if (width == Width && height == Height)
        {
            // 复用线程独自的缓冲区
            var threadLocal = _threadLocalData;
            // The ??= still yields a buffer if the thread-local value was cleared.
            imageFloats = threadLocal.Value ??= new float[height * width * Channel];
        }
        else
        {
            imageFloats = new float[height * width * Channel];
        }

        return imageFloats;
    }

    private static string GetStreamDebugInfo(Stream stream)
    {
        // Position and Length are read only on seekable streams, because non-seekable streams
        // throw NotSupportedException for them.
        if (stream.CanSeek == false)
        {
            return $"CanSeek={stream.CanSeek}";
        }
        return $"CanSeek={stream.CanSeek}, Position={stream.Position}, Length={stream.Length}";
    }

    /// <summary>
    /// 将源图像转换为固定尽寸的Tensor(Batch)
    /// </summary>
    /// <param name="files"></param>
    /// <param name="batchFloats"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public static DenseTensor<float> LoadBatchTensor(string[] files, float[] batchFloats, in int width = Width, in int height = Height)
    {
        ProcessBatch(files, batchFloats, in width, in height);

        // 维度必须为 [N,H,W,C]
        return new DenseTensor<float>(batchFloats, [
            files.Length,
            height,
            width,
            3
        ]);
    }

    public static void ProcessBatch(string[] files, float[] batchFloats, in int width = Width, in int height = Height)
    {
        // Debug.Assert runs only in debug builds; in release a short array fails with an index
        // exception and a longer one keeps stale trailing floats.
        System.Diagnostics.Debug.Assert(width * height * Channel * files.Length == batchFloats.Length, "width * height * Channel * files.Length == batchFloats.Length");

        // Files are handled one by one in order, and image i lands at offset i × width × height ×
        // 3.
        for (int index = 0; index < files.Length; index++)
        {
            var filePath = files[index];
            // The codec is disposed at the end of each iteration, after its pixels have been
            // copied out.
            using var codec = SKCodec.Create(filePath);
            Process(codec, batchFloats, width, height, index);
        }
    }

    private static void Process(SKCodec codec, float[] batchFloats, int width, int height, int batchIndex)
    {
        // The resized bitmap is exactly width × height, which FillBySimple relies on for its
        // indexing; it is disposed once copied.
        using var bitmap = LoadAndFormat(codec, in width, in height);
        if (bitmap is null) throw new InvalidDataException("Failed to decode image from SKCodec.");

        // SKBitmap 数据的像素格式是 Bgra8888 = SKColorType.Bgra8888，其中 B 字节在最前
        FillBySimple(bitmap.Bytes, batchFloats, in batchIndex, in width, in height);
    }

    private static void FillBySimple(byte[] imageBytes, float[] batchFloats, in int batchIndex, in int width = Width, in int height = Height)
    {
        // 计算当前批次的起始偏移量
        int batchStartIndex = batchIndex * width * height * Channel;

        Span<float> floatSpan = batchFloats;
        Span<byte> imageSpan = imageBytes;

        // 计算输出 float 数组的起始偏移量
        int floatIndex = batchStartIndex;
        for (int y = 0; y < height; y++)
        {
            // Source rows are treated as tightly packed at width × 4 bytes with no row padding.
            int imageRowOffset = y * width * Rgb888xChannel;
            for (int x = 0; x < width; x++)
            {
                // Example: pixel x = 2 in row 0 of batch 1 maps to float index 602,118 and byte
                // index 8.
                int floatPixelIndex = floatIndex + x * Channel;
                int imagePixelIndex = imageRowOffset + x * Rgb888xChannel;

                // 直接按 BGRA 顺序写入，忽略 Alpha
                floatSpan[floatPixelIndex] = imageSpan[imagePixelIndex];     // B
                floatSpan[floatPixelIndex + 1] = imageSpan[imagePixelIndex + 1]; // G
                floatSpan[floatPixelIndex + 2] = imageSpan[imagePixelIndex + 2]; // R
                                                                                 // imageSpan[imagePixelIndex + 3] 是 Alpha，直接跳过
            }

            // Advances one output row of width × 3 floats, keeping the HWC layout.
            floatIndex += width * Channel;
        }
    }

    private static void FillByParallel(byte[] imageBytes, float[] batchFloats, int width = Width, int height = Height)
    {
        // 计算当前批次的起始偏移量
        int batchStartIndex = 0;

        // 输出float数组的总偏移
        int floatStartOffset = batchStartIndex + (width * height * Channel);

        // Each row iteration works on its own byte and float slices, so rows running on different
        // threads never write the same floats.
        System.Threading.Tasks.Parallel.For(0, height, h =>
        {
            int floatRowStart = floatStartOffset + (h * width * Channel);
            int byteRowStart = h * width * Rgb888xChannel;

            // 获取当前行的只读切片
            var imageSpan = new Span<byte>(imageBytes, byteRowStart, width * Rgb888xChannel);
            // 获取当前行的可写切片（float数组中对应批次的行）
            var floatRow = new Span<float>(batchFloats, floatRowStart, width * Channel);

            // 处理该行的所有像素
            for (int w = 0; w < width; w++)
            {
                int byteIdx = w * 4;  // BGRA 每像素4字节
                int floatIdx = w * Channel;
                floatRow[floatIdx] = imageSpan[byteIdx];  // B
                floatRow[floatIdx + 1] = imageSpan[byteIdx + 1];
                floatRow[floatIdx + 2] = imageSpan[byteIdx + 2];
            }
        });
    }

    /// <summary>
    /// Returns null when decoding fails; the intermediate decoded bitmap is disposed either way,
    /// and the caller owns the returned bitmap.
    /// </summary>
    public static SKBitmap LoadAndFormat(SKCodec file, in int width = Width, in int height = Height)
    {
        using var sourceBitmap = LoadImage1(file);
        if (sourceBitmap is null)
        {
            return null;
        }

        // No resize mode is passed, so this path always letterboxes.
        return ResizeImageAndReColorType(sourceBitmap, in width, in height);
    }

    public static SKBitmap LoadImage1(SKCodec file)
    {
        // Null here means the codec's data could not be decoded.
        var sourceBitmap = SKBitmap.Decode(file);
        if (sourceBitmap is null)
        {
            return null;
        }

        // A bitmap already in Bgra8888 is returned directly without a copy.
        if (sourceBitmap.ColorType == SKColorType.Bgra8888)
        {
            return sourceBitmap;
        }

        // SKBitmap.CopyTo 会自行申请 Pixels（用内存池ArrayPool得到字节数组），申请内存的时候会摸清楚你要的数量，不会出现你说的问题。
        // 发生CopyTo的场景 ColorType 不一样 或 宽高不一样，这也是为什么我们ResizeImageAndReColorType方法一定会分配Bitmap.
        using (sourceBitmap)
        {
            // The using disposes the source after copying, so only the converted copy survives.
            return sourceBitmap.Copy(SKColorType.Bgra8888);
        }
    }

    private static SKBitmap ResizeImageAndReColorType(SKBitmap sourceBitmap, in int width, in int height, in ResizeMode resizeMode = ResizeMode.Letterbox)
    {
        // A new target-size bitmap is always allocated, even when sizes already match, and the
        // caller must dispose it.
        var resultBitmap = new SKBitmap(width, height, isOpaque: false);
        using (var canvas = new SKCanvas(resultBitmap))
        {
            canvas.Clear(_backgroundColor);

            SKRect destRect;
            switch (resizeMode)
            {
                case ResizeMode.Stretch:
                    destRect = SKRect.Create(0, 0, width, height);
                    break;
                case ResizeMode.Crop:
                    // The larger ratio makes the scaled image cover the target in both directions.
                    float scale = Math.Max((float)width / sourceBitmap.Width, (float)height / sourceBitmap.Height);
                    int scaledWidth = (int)(sourceBitmap.Width * scale);
                    int scaledHeight = (int)(sourceBitmap.Height * scale);
                    int offsetX = (scaledWidth - width) / 2;
                    int offsetY = (scaledHeight - height) / 2;

                    var srcRect = SKRect.Create(offsetX, offsetY, width, height);
                    destRect = SKRect.Create(0, 0, width, height);
                    canvas.DrawBitmap(sourceBitmap, srcRect, destRect);
                    return resultBitmap;
                case ResizeMode.Letterbox:
                default:
                    // letterbox: 计算最小比例，黑边填充
                    float ratio = Math.Min((float)width / sourceBitmap.Width, (float)height / sourceBitmap.Height);
                    // The int casts truncate, and odd leftover padding is split by integer
                    // division, so any extra pixel of gray goes to the right or bottom.
                    scaledWidth = (int)(sourceBitmap.Width * ratio);
                    scaledHeight = (int)(sourceBitmap.Height * ratio);
                    int left = (width - scaledWidth) / 2;
                    int top = (height - scaledHeight) / 2;
                    destRect = SKRect.Create(left, top, scaledWidth, scaledHeight);
                    break;
            }

            // Draws the whole source scaled into destRect; everything outside it stays gray.
            canvas.DrawBitmap(sourceBitmap, destRect);
        }

        return resultBitmap;
    }
}

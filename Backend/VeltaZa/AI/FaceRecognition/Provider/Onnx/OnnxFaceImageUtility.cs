/*
 * Turns an RGB image into a single-batch float tensor shaped and scaled as a model manifest asks,
 * and maps model-space coordinates back onto the source image. PrepareTensor picks a letterbox or
 * stretch plan, draws the resized image onto a canvas of the target size, then BuildTensor reads
 * each pixel through Normalize in the manifest's layout. The ResizePlan handed back through the
 * out parameter is what later undoes scale and padding for boxes and landmarks via ToOriginal.
 * CropFace cuts a padded square around a detected box, clamped to the image.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using VeltaZa.AI.FaceRecognition.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Provider.Onnx;

internal static class OnnxFaceImageUtility
{
    public static DenseTensor<float> PrepareTensor(Image<Rgb24> image, OnnxFaceImageModelManifest manifest, out ResizePlan resizePlan, bool letterbox)
    {
        var targetWidth = manifest.Width;
        var targetHeight = manifest.Height;
        resizePlan = letterbox
            ? CreateLetterboxPlan(image.Width, image.Height, targetWidth, targetHeight)
            : CreateStretchPlan(image.Width, image.Height, targetWidth, targetHeight);
        // Copied to a local because an out parameter cannot be captured by the lambda below.
        var plan = resizePlan;
        // Pixels not covered by the scaled image, the letterbox bands, keep this blank canvas's
        // default value.
        using var resized = new Image<Rgb24>(targetWidth, targetHeight);
        resized.Mutate(ctx =>
        {
            if (letterbox)
            {
                // Example: 640x480 into 112x112 gives scale 0.175, so 112x84 here, drawn at PadY
                // 14. Math.Max keeps very thin images from collapsing to zero pixels.
                var resizedWidth = Math.Max(1, (int)Math.Round(image.Width * plan.ScaleX));
                var resizedHeight = Math.Max(1, (int)Math.Round(image.Height * plan.ScaleY));
                using var scaled = image.Clone(x => x.Resize(new ResizeOptions
                {
                    Size = new SixLabors.ImageSharp.Size(resizedWidth, resizedHeight),
                    Mode = ResizeMode.Stretch,
                    Sampler = KnownResamplers.Bicubic
                }));
                // Padding is rounded to whole pixels here, while the plan keeps the float value
                // used when mapping coordinates back.
                ctx.DrawImage(scaled, new Point((int)Math.Round(plan.PadX), (int)Math.Round(plan.PadY)), 1f);
            }
            else
            {
                using var stretched = image.Clone(x => x.Resize(new ResizeOptions
                {
                    Size = new SixLabors.ImageSharp.Size(targetWidth, targetHeight),
                    Mode = ResizeMode.Stretch,
                    Sampler = KnownResamplers.Bicubic
                }));
                ctx.DrawImage(stretched, Point.Empty, 1f);
            }
        });

        return BuildTensor(resized, manifest);
    }

    /// <summary>
    /// Example: box (50,40) 100x80 with padding 0.2 gives edge 100, side 120, centre (100,80), crop
    /// at (40,20) 120x120.
    /// </summary>
    public static Image<Rgb24> CropFace(Image<Rgb24> image, FaceBoundingBox box, float paddingRatio)
    {
        var edge = Math.Max(box.Width, box.Height);
        var extended = Math.Max(2f, edge * (1f + paddingRatio));
        var centerX = box.X + (box.Width / 2f);
        var centerY = box.Y + (box.Height / 2f);

        var x = (int)Math.Floor(centerX - (extended / 2f));
        var y = (int)Math.Floor(centerY - (extended / 2f));
        var width = (int)Math.Ceiling(extended);
        var height = (int)Math.Ceiling(extended);

        // A square starting left of or above the image is moved to 0 with its size kept, so it
        // covers more to the right or below instead of shrinking.
        x = Math.Clamp(x, 0, Math.Max(0, image.Width - 1));
        y = Math.Clamp(y, 0, Math.Max(0, image.Height - 1));
        // Width and height are cut to what remains after x and y, so the crop never leaves the
        // image and may stop being square near edges.
        width = Math.Clamp(width, 1, image.Width - x);
        height = Math.Clamp(height, 1, image.Height - y);

        return image.Clone(ctx => ctx.Crop(new Rectangle(x, y, width, height)));
    }

    /// <summary>
    /// Any layout other than NHWC falls back to NCHW.
    /// </summary>
    private static DenseTensor<float> BuildTensor(Image<Rgb24> image, OnnxFaceImageModelManifest manifest)
        => manifest.Layout switch
        {
            FaceTensorLayout.NCHW => BuildNchwTensor(image, manifest),
            FaceTensorLayout.NHWC => BuildNhwcTensor(image, manifest),
            _ => BuildNchwTensor(image, manifest)
        };

    private static DenseTensor<float> BuildNchwTensor(Image<Rgb24> image, OnnxFaceImageModelManifest manifest)
    {
        // NCHW stores each channel as its own plane; NHWC below keeps a pixel's three values next
        // to each other.
        var tensor = new DenseTensor<float>(new[] { 1, 3, image.Height, image.Width });
        for (var y = 0; y < image.Height; y++)
        {
            for (var x = 0; x < image.Width; x++)
            {
                var pixel = image[x, y];
                var normalized = Normalize(pixel, manifest);
                tensor[0, 0, y, x] = normalized[0];
                tensor[0, 1, y, x] = normalized[1];
                tensor[0, 2, y, x] = normalized[2];
            }
        }
        return tensor;
    }

    private static DenseTensor<float> BuildNhwcTensor(Image<Rgb24> image, OnnxFaceImageModelManifest manifest)
    {
        var tensor = new DenseTensor<float>(new[] { 1, image.Height, image.Width, 3 });
        for (var y = 0; y < image.Height; y++)
        {
            for (var x = 0; x < image.Width; x++)
            {
                var pixel = image[x, y];
                var normalized = Normalize(pixel, manifest);
                tensor[0, y, x, 0] = normalized[0];
                tensor[0, y, x, 1] = normalized[1];
                tensor[0, y, x, 2] = normalized[2];
            }
        }
        return tensor;
    }

    private static float[] Normalize(Rgb24 pixel, OnnxFaceImageModelManifest manifest)
    {
        // With BGR, index 0 is blue, so Mean and Std entries are read in that same order.
        var source = manifest.ChannelOrder == FaceChannelOrder.BGR
            ? new[] { pixel.B, pixel.G, pixel.R }
            : new[] { pixel.R, pixel.G, pixel.B };

        var values = new float[3];
        for (var i = 0; i < 3; i++)
        {
            // Examples for a value of 255: MinusOneToOne gives 1, ZeroToOne gives 1, MeanStd with
            // mean 127.5 and std 128 gives about 0.996. Std is floored at 1e-6 so a zero or
            // missing value does not divide by zero.
            values[i] = manifest.Normalization switch
            {
                FaceNormalizationKind.MinusOneToOne => source[i] / 127.5f - 1f,
                FaceNormalizationKind.MeanStd => (source[i] - GetChannel(manifest.Mean, i)) / Math.Max(1e-6f, GetChannel(manifest.Std, i)),
                _ => source[i] / 255f
            };
        }

        return values;
    }

    /// <summary>
    /// A missing or empty array gives 0; a shorter array repeats its last entry, so Mean [127.5]
    /// applies to all three channels.
    /// </summary>
    private static float GetChannel(float[]? values, int index)
        => values is { Length: > 0 } ? values[Math.Min(index, values.Length - 1)] : 0f;

    private static ResizePlan CreateLetterboxPlan(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
        var scale = Math.Min((float)targetWidth / sourceWidth, (float)targetHeight / sourceHeight);
        var resizedWidth = sourceWidth * scale;
        var resizedHeight = sourceHeight * scale;
        return new ResizePlan
        {
            OriginalWidth = sourceWidth,
            OriginalHeight = sourceHeight,
            TargetWidth = targetWidth,
            TargetHeight = targetHeight,
            ScaleX = scale,
            ScaleY = scale,
            PadX = (targetWidth - resizedWidth) / 2f,
            PadY = (targetHeight - resizedHeight) / 2f
        };
    }

    /// <summary>
    /// Width and height scale on their own with no padding, so PadX and PadY stay 0.
    /// </summary>
    private static ResizePlan CreateStretchPlan(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
        => new()
        {
            OriginalWidth = sourceWidth,
            OriginalHeight = sourceHeight,
            TargetWidth = targetWidth,
            TargetHeight = targetHeight,
            ScaleX = (float)targetWidth / sourceWidth,
            ScaleY = (float)targetHeight / sourceHeight
        };

    public sealed class ResizePlan
    {
        public required int TargetWidth { get; init; }
        public required int TargetHeight { get; init; }
        public required int OriginalWidth { get; init; }
        public required int OriginalHeight { get; init; }
        public required float ScaleX { get; init; }
        public required float ScaleY { get; init; }
        public float PadX { get; init; }
        public float PadY { get; init; }

        /// <summary>
        /// Inverts PrepareTensor: subtract padding, divide by scale, clamp to the original size.
        /// Continuing the 640x480 example, model y 14 maps to (14-14)/0.175 = 0.
        /// </summary>
        public FaceBoundingBox ToOriginal(float left, float top, float right, float bottom)
        {
            var x1 = Math.Clamp((left - PadX) / ScaleX, 0f, OriginalWidth);
            var y1 = Math.Clamp((top - PadY) / ScaleY, 0f, OriginalHeight);
            var x2 = Math.Clamp((right - PadX) / ScaleX, 0f, OriginalWidth);
            var y2 = Math.Clamp((bottom - PadY) / ScaleY, 0f, OriginalHeight);
            return new FaceBoundingBox
            {
                X = x1,
                Y = y1,
                Width = Math.Max(0, x2 - x1),
                Height = Math.Max(0, y2 - y1)
            };
        }

        /// <summary>
        /// Landmarks arrive as flat x,y pairs; a trailing odd value is ignored and fewer than two
        /// values give null.
        /// </summary>
        public FaceLandmark[]? ToOriginal(float[]? landmarks)
        {
            if (landmarks == null || landmarks.Length < 2)
                return null;
            var result = new FaceLandmark[landmarks.Length / 2];
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = new FaceLandmark
                {
                    X = Math.Clamp((landmarks[i * 2] - PadX) / ScaleX, 0f, OriginalWidth),
                    Y = Math.Clamp((landmarks[i * 2 + 1] - PadY) / ScaleY, 0f, OriginalHeight)
                };
            }
            return result;
        }
    }
}

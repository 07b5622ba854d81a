/*
 * Turns an RGB image into a single-image float tensor for an ONNX model, either stretching it to
 * the model's input size or letterboxing it centred with its aspect ratio kept. The scale and
 * offset used are recorded in an InputTransform, which maps box and landmark coordinates from
 * model input space back onto the source image. CropFace separately cuts a padded square region
 * around a detected box. Tensor layout, channel order and normalization all come from the
 * ModelInputSpec.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Microsoft.ML.OnnxRuntime.Tensors;
using VeltaZa.AI.FaceRecognition.Predictor.API;

internal static class FaceImagePreprocessor
{
    public static DenseTensor<float> CreateInputTensor(
        Image<Rgb24> image,
        ModelInputSpec spec,
        out InputTransform transform,
        bool letterbox)
    {
        int width = spec.Width;
        int height = spec.Height;
        // Letterbox uses one uniform scale plus centring offsets. Stretch uses separate X and Y
        // scales and leaves the offsets at zero.
        transform = letterbox
            ? CreateLetterboxTransform(image.Width, image.Height, width, height)
            : CreateStretchTransform(image.Width, image.Height, width, height);

        // The out parameter cannot be captured inside the lambda below, so a local copy is used
        // instead.
        InputTransform map = transform;

        using Image<Rgb24> canvas = new Image<Rgb24>(width, height);
        canvas.Mutate(context =>
        {
            if (letterbox)
            {
                // Example: fitting 640x480 into 320x320 gives scale 0.5, so the image is scaled to
                // 320x240 and drawn at offset (0, 40). Max(1, ...) keeps at least one pixel for
                // very small results.
                int scaledWidth = Math.Max(1, (int)Math.Round((double)(image.Width * map.ScaleX)));
                int scaledHeight = Math.Max(1, (int)Math.Round((double)(image.Height * map.ScaleY)));
                using Image<Rgb24> scaled = image.Clone(resize => resize.Resize(new ResizeOptions
                {
                    Size = new Size(scaledWidth, scaledHeight),
                    Mode = ResizeMode.Stretch,
                    Sampler = KnownResamplers.Bicubic
                }));
                // The offset is rounded to whole pixels here, while the transform keeps the
                // unrounded float offsets for coordinate mapping.
                context.DrawImage(scaled, new Point((int)Math.Round((double)map.OffsetX), (int)Math.Round((double)map.OffsetY)), 1f);
                return;
            }

            using Image<Rgb24> resized = image.Clone(resize => resize.Resize(new ResizeOptions
            {
                Size = new Size(width, height),
                Mode = ResizeMode.Stretch,
                Sampler = KnownResamplers.Bicubic
            }));
            context.DrawImage(resized, Point.Empty, 1f);
        });

        // The canvas always matches spec.Width and spec.Height, so the tensor has the model's
        // input size.
        return ToTensor(canvas, spec);
    }

    public static Image<Rgb24> CropFace(
        Image<Rgb24> image,
        FaceBoundingBox box,
        float margin)
    {
        // The crop is a square based on the longer box side, grown by the margin and never below
        // 2. Example: a 100x80 box at (50,60) with margin 0.2 gives side 120 centred at (100,100),
        // so the crop is 120x120 starting at (40,40).
        float side = Math.Max(box.Width, box.Height);
        float size = Math.Max(2f, side * (1f + margin));
        float centerX = box.X + box.Width / 2f;
        float centerY = box.Y + box.Height / 2f;
        int x = (int)Math.Floor((double)(centerX - size / 2f));
        int y = (int)Math.Floor((double)(centerY - size / 2f));
        int cropWidth = (int)Math.Ceiling((double)size);
        int cropHeight = (int)Math.Ceiling((double)size);
        // Near image edges the origin is clamped and the size trimmed to fit. The crop is not
        // re-centred, so it can come out smaller and non-square.
        x = Math.Clamp(x, 0, Math.Max(0, image.Width - 1));
        y = Math.Clamp(y, 0, Math.Max(0, image.Height - 1));
        cropWidth = Math.Clamp(cropWidth, 1, image.Width - x);
        cropHeight = Math.Clamp(cropHeight, 1, image.Height - y);
        return image.Clone(context => context.Crop(new Rectangle(x, y, cropWidth, cropHeight)));
    }

    private static DenseTensor<float> ToTensor(Image<Rgb24> image, ModelInputSpec spec)
    {
        DenseTensor<float> result;
        // Any layout other than NHWC is written as NCHW.
        switch (spec.Layout)
        {
            case TensorLayout.NHWC:
                result = ToNhwcTensor(image, spec);
                break;
            default:
                result = ToNchwTensor(image, spec);
                break;
        }

        return result;
    }

    private static DenseTensor<float> ToNchwTensor(Image<Rgb24> image, ModelInputSpec spec)
    {
        // Shape is [1, 3, H, W] with row-major strides, so each colour channel forms its own H by
        // W plane.
        DenseTensor<float> dense = new DenseTensor<float>(new int[] { 1, 3, image.Height, image.Width }, false);
        for (int y = 0; y < image.Height; y++)
        {
            for (int x = 0; x < image.Width; x++)
            {
                float[] values = NormalizePixel(image[x, y], spec);
                dense[0, 0, y, x] = values[0];
                dense[0, 1, y, x] = values[1];
                dense[0, 2, y, x] = values[2];
            }
        }

        return dense;
    }

    private static DenseTensor<float> ToNhwcTensor(Image<Rgb24> image, ModelInputSpec spec)
    {
        // Shape is [1, H, W, 3], so the three channel values of each pixel sit next to each other.
        DenseTensor<float> dense = new DenseTensor<float>(new int[] { 1, image.Height, image.Width, 3 }, false);
        for (int y = 0; y < image.Height; y++)
        {
            for (int x = 0; x < image.Width; x++)
            {
                float[] values = NormalizePixel(image[x, y], spec);
                dense[0, y, x, 0] = values[0];
                dense[0, y, x, 1] = values[1];
                dense[0, y, x, 2] = values[2];
            }
        }

        return dense;
    }

    private static float[] NormalizePixel(Rgb24 pixel, ModelInputSpec spec)
    {
        // Only BGR swaps red and blue; any other order keeps RGB.
        byte[] channels = ((spec.ChannelOrder != PixelChannelOrder.BGR) ? new byte[3] { pixel.R, pixel.G, pixel.B } : new byte[3] { pixel.B, pixel.G, pixel.R });
        float[] values = new float[3];
        for (int i = 0; i < 3; i++)
        {
            float value;
            switch (spec.Normalization)
            {
                case PixelNormalization.MinusOneToOne:
                    // Maps 0 to -1, 127.5 to 0 and 255 to 1.
                    value = (float)channels[i] / 127.5f - 1f;
                    break;
                case PixelNormalization.MeanStd:
                    // Mean and Std are applied to raw 0 to 255 channel values, so they must be
                    // given on that scale. Std is floored at 1e-6, so a missing or zero Std does
                    // not divide by zero.
                    value = (channels[i] - GetChannelValue(spec.Mean, i)) / Math.Max(1E-06f, GetChannelValue(spec.Std, i));
                    break;
                default:
                    // Any other normalization scales the channel values into the range 0 to 1.
                    value = (float)channels[i] / 255f;
                    break;
            }

            values[i] = value;
        }

        return values;
    }

    /// <summary>
    /// A null or empty array yields 0. A shorter array reuses its last element, so a single mean
    /// value applies to all three channels.
    /// </summary>
    private static float GetChannelValue(float[] values, int channel)
    {
        float result;
        if (values == null)
            result = 0f;
        else if (values.Length > 0)
            result = values[Math.Min(channel, values.Length - 1)];
        else
            result = 0f;
        return result;
    }

    private static InputTransform CreateLetterboxTransform(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
        // The smaller ratio makes the whole source fit inside the target. The other axis is padded
        // equally on both sides.
        float scale = Math.Min((float)targetWidth / (float)sourceWidth, (float)targetHeight / (float)sourceHeight);
        float scaledWidth = sourceWidth * scale;
        float scaledHeight = sourceHeight * scale;
        InputTransform transform = new InputTransform();
        transform.SourceWidth = sourceWidth;
        transform.SourceHeight = sourceHeight;
        transform.TargetWidth = targetWidth;
        transform.TargetHeight = targetHeight;
        transform.ScaleX = scale;
        transform.ScaleY = scale;
        transform.OffsetX = (targetWidth - scaledWidth) / 2f;
        transform.OffsetY = (targetHeight - scaledHeight) / 2f;
        return transform;
    }

    private static InputTransform CreateStretchTransform(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
        InputTransform transform = new InputTransform();
        transform.SourceWidth = sourceWidth;
        transform.SourceHeight = sourceHeight;
        transform.TargetWidth = targetWidth;
        transform.TargetHeight = targetHeight;
        // Offsets are not set here and stay at zero.
        transform.ScaleX = (float)targetWidth / (float)sourceWidth;
        transform.ScaleY = (float)targetHeight / (float)sourceHeight;
        return transform;
    }

    /// <summary>
    /// Maps a coordinate v in model input space back to the source image as (v - offset) / scale,
    /// clamped to the source bounds.
    /// </summary>
    public sealed class InputTransform
    {
        private int targetWidth;

        private int targetHeight;

        private int sourceWidth;

        private int sourceHeight;

        private float scaleX;

        private float scaleY;

        private float offsetX;

        private float offsetY;

        public int TargetWidth
        {
            get
            {
                return targetWidth;
            }
            set
            {
                targetWidth = value;
            }
        }

        public int TargetHeight
        {
            get
            {
                return targetHeight;
            }
            set
            {
                targetHeight = value;
            }
        }

        public float OffsetX
        {
            get
            {
                return offsetX;
            }
            set
            {
                offsetX = value;
            }
        }

        public float OffsetY
        {
            get
            {
                return offsetY;
            }
            set
            {
                offsetY = value;
            }
        }

        public int SourceWidth
        {
            get
            {
                return sourceWidth;
            }
            set
            {
                sourceWidth = value;
            }
        }

        public int SourceHeight
        {
            get
            {
                return sourceHeight;
            }
            set
            {
                sourceHeight = value;
            }
        }

        public float ScaleX
        {
            get
            {
                return scaleX;
            }
            set
            {
                scaleX = value;
            }
        }

        public float ScaleY
        {
            get
            {
                return scaleY;
            }
            set
            {
                scaleY = value;
            }
        }

        public FaceBoundingBox MapBoundingBox(float left, float top, float right, float bottom)
        {
            // Continuing the 640x480 example (scale 0.5, offset (0, 40)): left 100 and top 60 map
            // to x1 = 200 and y1 = (60 - 40) / 0.5 = 40. Points inside the padding clamp to the
            // image edge, and reversed corners give zero width or height.
            float x1 = Math.Clamp((left - OffsetX) / ScaleX, 0f, (float)SourceWidth);
            float y1 = Math.Clamp((top - OffsetY) / ScaleY, 0f, (float)SourceHeight);
            float x2 = Math.Clamp((right - OffsetX) / ScaleX, 0f, (float)SourceWidth);
            float y2 = Math.Clamp((bottom - OffsetY) / ScaleY, 0f, (float)SourceHeight);
            return new FaceBoundingBox
            {
                X = x1,
                Y = y1,
                Width = Math.Max(0f, x2 - x1),
                Height = Math.Max(0f, y2 - y1)
            };
        }

        /// <summary>
        /// Points are flat x,y pairs. A trailing odd value is ignored, and null or fewer than two
        /// values returns null.
        /// </summary>
        public FaceLandmark[] MapLandmarks(float[] points)
        {
            if (points == null)
                return null;

            if (points.Length < 2)
                return null;

            FaceLandmark[] array = new FaceLandmark[points.Length / 2];
            for (int i = 0; i < array.Length; i++)
                array[i] = new FaceLandmark
                {
                    X = Math.Clamp((points[i * 2] - OffsetX) / ScaleX, 0f, (float)SourceWidth),
                    Y = Math.Clamp((points[i * 2 + 1] - OffsetY) / ScaleY, 0f, (float)SourceHeight)
                };

            return array;
        }
    }
}

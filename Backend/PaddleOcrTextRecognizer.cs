/*
 * Turns image bytes from a file or stream into recognized text using a PaddleOCR engine running on
 * OpenVINO. InitAsync loads the model on a background task and stores either the engine or the
 * exception it failed with. Each recognition call reads the whole input into memory, decodes it
 * with OpenCV and runs the stored engine. The stored failure is thrown first, so callers must let
 * InitAsync finish successfully before recognizing. Dispose releases the engine and clears the
 * stored error.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using OpenCvSharp;
using Sdcb.OpenVINO.PaddleOCR;
using Sdcb.OpenVINO.PaddleOCR.Models;
using VeltaZa;
using VeltaZa.Common.Core;

class PaddleOcrTextRecognizer : ITextRecognizer, IInitWithContext<NamedValue>, IDisposable
{
    private readonly int lowLimit = SizeUnits.KilobytesToBytes(1.0);
    private readonly int highLimit = SizeUnits.KilobytesToBytes(128.0);
    private Exception initException;

    private PaddleOcrAll ocr;

    private Task initTask;
    private bool flag;


    [NonSerialized]
    private string tag;

    public PaddleOcrTextRecognizer()
    {
    }

    public Task InitAsync(NamedValue options)
    {
        var task = Task.Run(async delegate
        {
            try
            {
                ocr = await CreateOcrAsync(options.GetValue());
                // Clearing the error here lets a later successful init replace an earlier failure.
                initException = null;
            }
            catch (Exception ex)
            {
                initException = ex;
                // Rethrowing makes the awaited init task fault as well as every later recognition
                // call.
                throw;
            }
        });
        // Volatile write publishes the task reference to other threads.
        Volatile.Write(ref initTask, task);
        return task;
    }

    private async Task<PaddleOcrAll> CreateOcrAsync(string modelSource)
    {
        FullOcrModel fullOcrModel = await LocalModelLoader.LoadAsync(LocalModelDef.ChineseV4, modelSource, default(CancellationToken));
        return new PaddleOcrAll(fullOcrModel)
        {
            AllowRotateDetection = true,
            Enable180Classification = true
        };
    }

    public static bool IsPlatformSupported()
    {
        return IsSupportedPlatform();
    }

    /// <summary>
    /// Requires an x64 OS, a 64-bit process, and Windows or Linux.
    /// </summary>
    private static bool IsSupportedPlatform()
    {
        if (RuntimeInformation.OSArchitecture != Architecture.X64)
        {
            return false;
        }
        if (!Environment.Is64BitProcess)
        {
            return false;
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return true;
        }
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }

    public static bool IsAvxSupported()
    {
        return System.Runtime.Intrinsics.X86.Avx.IsSupported;
    }

    public async Task<string> RecognizeFileAsync(string path, CancellationToken cancellationToken = default(CancellationToken))
    {
        using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        return await RecognizeStreamAsync(stream, cancellationToken);
    }

    public async Task<string> RecognizeStreamAsync(Stream stream, CancellationToken cancellationToken = default(CancellationToken))
    {
        await Task.CompletedTask;
        // The buffer is sized from Length, so the stream must report its length, and the cast to
        // int caps it at int.MaxValue bytes.
        byte[] bytes = new byte[stream.Length];
        await stream.ReadExactlyAsync(bytes, 0, (int)stream.Length, cancellationToken);
        // Yields null when the bytes decode to an empty image.
        return Recognize(GetOcr(), bytes)?.Text;
    }

    private PaddleOcrAll GetOcr()
    {
        if (initException != null)
        {
            // The original init exception is thrown instead of the not-initialized message.
            throw initException;
        }
        if (ocr == null)
        {
            throw new InvalidOperationException("OCR not initialized!");
        }
        return ocr;
    }

    private PaddleOcrResult Recognize(FullOcrModel model, ReadOnlySpan<byte> imageData)
    {
        using PaddleOcrAll paddleOcrAll = new PaddleOcrAll(model)
        {
            AllowRotateDetection = true,
            Enable180Classification = false
        };
        return Recognize(paddleOcrAll, imageData);
    }

    private static PaddleOcrResult Recognize(PaddleOcrAll engine, ReadOnlySpan<byte> imageData)
    {
        using Mat mat = Cv2.ImDecode(imageData, ImreadModes.Color);
        // An empty Mat means the data was not a decodable image.
        if (mat.Width == 0 || mat.Height == 0)
        {
            return null;
        }
        return engine.Run(mat);
    }

    public void Dispose()
    {
        ocr?.Dispose();
        ocr = null;
        initException = null;
    }
}

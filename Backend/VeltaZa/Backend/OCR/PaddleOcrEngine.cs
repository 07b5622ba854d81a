using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.OCR
{
    /// <summary>
    /// PaddleOCR engine the queued engine runs: the PaddleOCR recognizer (PaddleOcrTextRecognizer) under the names the queue calls.
    /// </summary>
    class PaddleOcrEngine : PaddleOcrTextRecognizer
    {
        /// <summary>
        /// 识别在 OpenVINO 的 CPU 设备上运行，不使用 GPU。
        /// </summary>
        public static bool IsGpuAvailable()
        {
            return false;
        }

        public Task InitializeAsync(ResourceDirectory resourceDirectory)
        {
            return InitAsync(resourceDirectory);
        }

        public Task<string> RecognizeAsync(string imagePath, CancellationToken cancellationToken = default)
        {
            return RecognizeFileAsync(imagePath, cancellationToken);
        }

        public Task<string> RecognizeAsync(Stream stream, CancellationToken cancellationToken = default)
        {
            return RecognizeStreamAsync(stream, cancellationToken);
        }
    }
}

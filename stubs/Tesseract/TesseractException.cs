// Stand-in for Tesseract.TesseractException (Tesseract package, not served). No OCR engine: see TesseractEngine.cs.
namespace Tesseract;

public class TesseractException : Exception
{
    public TesseractException(string message) : base(message)
    {
    }
}

// Stand-in for Tesseract.TesseractException (Tesseract package, not served): an engine that cannot start (its language
// data missing) or an image the tesseract program cannot read (see TesseractEngine.cs).
namespace Tesseract;

public class TesseractException : Exception
{
    public TesseractException(string message) : base(message)
    {
    }
}

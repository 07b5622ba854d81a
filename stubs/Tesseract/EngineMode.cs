// Stand-in for Tesseract.EngineMode (Tesseract package, not served): the OCR engine mode, handed to the tesseract
// program as its --oem (see TesseractEngine.cs).
namespace Tesseract;

public enum EngineMode
{
    Default = 3
}

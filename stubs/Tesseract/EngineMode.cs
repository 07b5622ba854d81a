// Stand-in for Tesseract.EngineMode (Tesseract package, not served). No OCR engine: see TesseractEngine.cs.
namespace Tesseract;

public enum EngineMode
{
    TesseractOnly = 0,
    LstmOnly = 1,
    TesseractAndLstm = 2,
    Default = 3
}

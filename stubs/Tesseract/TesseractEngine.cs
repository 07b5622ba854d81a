// Stand-in for Tesseract.TesseractEngine (Tesseract package, not served). THIS IS NOT AN OCR ENGINE: no served package
// does OCR, so this plain stand-in recognises no text. Creating an engine fails with a TesseractException, as the real
// engine does when it cannot initialise, and the message says that this build has no OCR engine.
namespace Tesseract;

public sealed class TesseractEngine : IDisposable
{
    public TesseractEngine(string datapath, string language, EngineMode engineMode)
    {
        throw new TesseractException("Failed to initialise tesseract engine: this build has no OCR engine (Tesseract is a stand-in), language '"
                                     + language + "', data '" + datapath + "'.");
    }

    public Page Process(Pix image)
    {
        throw new TesseractException("This build has no OCR engine (Tesseract is a stand-in).");
    }

    public void Dispose()
    {
    }
}

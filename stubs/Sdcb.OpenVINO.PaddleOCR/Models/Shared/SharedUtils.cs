// Stand-in for Sdcb.PaddleOCR.Models.Shared.SharedUtils (Sdcb.PaddleOCR.Models.Shared package, not served). The real one
// reads a label dictionary shipped inside the package; none ships here, so it reads the dictionary file by its path
// (or beside the program, under dicts/): one label per line.
namespace Sdcb.PaddleOCR.Models.Shared;

public static class SharedUtils
{
    public static IReadOnlyList<string> LoadDicts(string dictName)
    {
        string path = File.Exists(dictName) ? dictName : Path.Combine(AppContext.BaseDirectory, "dicts", dictName);
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("OCR label dictionary not found: " + dictName, dictName);
        }
        return File.ReadAllLines(path);
    }
}

/*
 * Returns a stream over a PNG test image embedded in the executing assembly.
 */
using System.Reflection;

namespace VeltaZa.ContentExtract;

internal class TestFiles
{
    public Stream GetTestImage1Stream()
    {
        var assembly = Assembly.GetExecutingAssembly();
        var names = assembly.GetManifestResourceNames();
        // The resource lookup returns null for an unknown name.
        return Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("VeltaZa.ContentExtract.Resources.TestImage1.png")!;
    }
}

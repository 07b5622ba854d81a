using System.Globalization;

namespace Priravio.StringUtils;

public static class IdGenerator
{
    private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

    /// <summary>
    /// Generates a new id which is a random GUID in its hyphenated form.
    /// </summary>
    /// <returns>The generated 36-character ID.</returns>
    public static string GenerateId()
    {
        // The default "D" format gives 32 lowercase hex digits plus four hyphens, always 36
        // characters.
        return Guid.NewGuid().ToString();
    }
}

/*
 * Holds a name together with a flag recording whether it is set.
 */
namespace VeltaZa.Backend.FileSystem.Extensions;

internal class NamedFlag {
    public string Name;
    public bool IsSet;
    public NamedFlag(string name, bool isSet) {
        Name = name;
        IsSet = isSet;
    }
}

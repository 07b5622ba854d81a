/*
 * Identifies a model by pairing an optional extension name, such as an assembly's simple name,
 * with a model name, rendered as "extension,model". Instances are built directly, parsed from that
 * comma form, or derived from an assembly. Both parts are init-only, so the lazily cached text
 * cannot go stale. Equality and hashing use both parts.
 */
using System.Reflection;

namespace VeltaZa;
/// <summary>
/// 程序集模块编码
/// </summary>
internal class ModelIdentifier : IEquatable<ModelIdentifier>
{
    /// <summary>
    /// Cache for Text, filled on first read.
    /// </summary>
    private string? _text;

    public ModelIdentifier()
    {
    }

    /// <summary>
    /// 获取当前对象的字符串表示形式。
    /// </summary>
    public string Text
    {
        get
        {
            // A null ExtensionName concatenates as empty, so (null, "M") renders ",M".
            if (_text == null)
                _text = ExtensionName + "," + ModelName;
            return _text;
        }
    }


    public ModelIdentifier(string? extensionName, string modelName)
    {
        ExtensionName = extensionName;
        ModelName = modelName;
    }

    public static ModelIdentifier Parse(string str)
    {
        var parts = str.Split(',');
        // Exactly one comma is required: "A,B,C" or "AB" throws.
        if (parts.Length != 2)
            throw new ArgumentException("Invalid ModelIdentifier string: " + str, nameof(str));
        // Both sides are trimmed, so " A , B " yields ("A", "B"). An empty first part stays an
        // empty string, not null.
        return new ModelIdentifier(parts[0].Trim(), parts[1].Trim());
    }

    public static ModelIdentifier FromAssembly(Assembly assembly, string modelName)
    {
        return new ModelIdentifier(assembly.GetName().Name, modelName);
    }

    /// <summary>
    /// 获取扩展名称。
    /// </summary>
    public string? ExtensionName { get; init; }

    /// <summary>
    /// 获取模型名称。
    /// </summary>
    public string ModelName { get; init; }

    /// <summary>
    /// 返回当前对象的字符串表示形式。
    /// </summary>
    /// <returns>表示当前对象的字符串。</returns>
    public override string ToString()
    {
        return Text;
    }

    /// <summary>
    /// 确定当前实例是否与另一个实例相等。
    /// </summary>
    /// <param name="other">要比较的另一个实例。</param>
    /// <returns>如果当前实例与另一个实例相等，则返回 true；否则返回 false。</returns>
    public bool Equals(ModelIdentifier? other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // Comparison is ordinal and case-sensitive. A null ExtensionName matches only another
        // null.
        if (ExtensionName != other.ExtensionName)
            return false;
        return ModelName == other.ModelName;
    }

    /// <summary>
    /// 确定指定的对象是否与当前对象相等。
    /// </summary>
    /// <param name="obj">要比较的对象。</param>
    /// <returns>如果指定的对象与当前对象相等，则为 <c>true</c>；否则为 <c>false</c>。</returns>
    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Requires the exact runtime type, so a derived-type instance never equals a base instance
        // here.
        if (obj.GetType() != GetType())
            return false;
        return Equals((ModelIdentifier)obj);
    }

    /// <summary>
    /// 获取当前对象的哈希码。
    /// </summary>
    /// <returns>当前对象的哈希码。</returns>
    public override int GetHashCode()
    {
        // Hashes the same two fields Equals compares, so equal instances share a hash code.
        return HashCode.Combine(ExtensionName, ModelName);
    }
}

/*
 * Builds a readable type name from the Format template by putting each generic argument's own
 * display name into numbered placeholders. Nested generic arguments are named recursively.
 */
namespace Priravio.Core.Attributes;

internal class DisplayTypeProviderAttribute : Attribute
{
    /// <summary>
    /// 获取或设置表显示名格式化字符串模板：<`1>/<`n>
    /// </summary>
    public string Format { get; set; }

    /// <summary>
    /// 根据模板和输入的类型，构建类型名描述字符串
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public string GetTypeName(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }

        // Without a template there is no name to build, so null comes back instead of the CLR
        // name.
        if (Format == null)
        {
            return null;
        }

        string text = Format;
        Type[] array = null;
        if (type.GetGenericArguments().Length != 0)
        {
            array = type.GetGenericArguments();
        }

        // A non-generic type has no placeholders to fill, so the template is returned unchanged.
        if (array == null)
        {
            return text;
        }

        for (int i = 0; i < array.Length; i++)
        {
            Type argumentType = array[i];
            DisplayTypeProviderAttribute myDisplayTypeProviderAttribute = eval_ajh.eval_b<DisplayTypeProviderAttribute>(argumentType, true);
            string text2 = myDisplayTypeProviderAttribute != null ? myDisplayTypeProviderAttribute.GetTypeName(argumentType) : argumentType.Name;
            // Placeholders are 1-based: with Format "List of <`1>" and List<int>, whose argument
            // has no provider attribute, the result is "List of Int32".
            text = text.Replace($"<`{i + 1}>", text2);
        }

        return text;
    }
}

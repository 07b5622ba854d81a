/*
 * An attribute storing a name template for types; GetTypeName fills placeholders such as <`1> with
 * each generic argument's name, formatting arguments through their own attribute when they carry
 * one.
 */
using System;

internal class TypeNameFormatAttribute : System.Attribute
{
    // Fields
    private string format;

    // Properties
    public string Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    // Methods
    public string GetTypeName(System.Type type)
    {
        if (type == null)
        {
            throw new System.ArgumentNullException("type");
        }

        string text = this.Format;
        // With no Format set, null is returned even for generic types.
        if (text == null)
        {
            return null;
        }

        System.Type[] arguments = type.GetGenericArguments();
        if (arguments == null || arguments.Length == 0)
        {
            return text;
        }

        for (int index = 0; index < arguments.Length; index++)
        {
            System.Type argument = arguments[index];
            TypeNameFormatAttribute attribute = ReflectionExtensions.GetAttribute<TypeNameFormatAttribute>(argument, true);
            string name = attribute != null ? attribute.GetTypeName(argument) : argument.Name;
            // Placeholders are 1-based: with Format "List of <`1>" and argument int, text becomes
            // "List of Int32".
            text = text.Replace("<`" + (index + 1).ToString() + ">", name);
        }

        return text;
    }

    public TypeNameFormatAttribute() {}
}

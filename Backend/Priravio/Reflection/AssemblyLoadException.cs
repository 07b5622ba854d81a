/*
 * Reports a failed assembly load. It can carry the requested assembly string beside the message
 * and writes that string into serialized data.
 */
using System.Runtime.Serialization;

namespace Priravio.Reflection;

[Serializable]
internal class AssemblyLoadException : Exception
{
    /// <summary>
    /// The one- and two-argument constructors use the assembly string as the message and leave
    /// AssemblyString unset.
    /// </summary>
    public AssemblyLoadException(string assemblyString)
        : base(assemblyString)
    {
    }

    public AssemblyLoadException(string assemblyString, Exception inner)
        : base(assemblyString, inner)
    {
    }

    public AssemblyLoadException(string assemblyString, string message)
        : base(message ?? "Error load assembly " + assemblyString)
    {
        AssemblyString = assemblyString;
    }

    /// <summary>
    /// When message is null, the default text appends inner.Message, so inner must not be null in
    /// that case.
    /// </summary>
    public AssemblyLoadException(string assemblyString, string message, Exception inner)
        : base(message ?? "Error load assembly " + assemblyString + "," + inner.Message, inner)
    {
        AssemblyString = assemblyString;
    }

    public string AssemblyString { get; set; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info is null)
            throw new ArgumentNullException(nameof(info));


        base.GetObjectData(info, context);
        // Stored under the key "AssemblyString" with an explicit string type, next to the base
        // exception fields.
        info.AddValue("AssemblyString", AssemblyString, typeof(string));
    }
}

namespace Priravio.Reflection;

[Serializable]
internal class AssemblyNotFoundException : AssemblyLoadException
{
    public AssemblyNotFoundException(string assemblyString)
        : base(assemblyString)
    {
    }

    public AssemblyNotFoundException(string assemblyString, Exception inner)
        : base(assemblyString, inner)
    {
    }

    public AssemblyNotFoundException(string assemblyString, string message)
        : base(assemblyString, message ?? "Error load assembly " + assemblyString + ", assembly file not exists")
    {
    }

    public AssemblyNotFoundException(string assemblyString, string message, Exception inner)
        : base(assemblyString, message ?? "Error load assembly " + assemblyString + ", assembly file not exists," + inner?.Message, inner)
    {
    }
}

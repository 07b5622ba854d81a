/*
 * Supplies the distinct assemblies that hold the implementation types of the registry's
 * registrations. The list is built once, on the first read of Assemblies, so registrations added
 * after that are not reflected. Calling CollectAssemblies directly rebuilds the list without
 * touching the cache.
 */
using System.Collections.Immutable;
using System.Linq;
internal class RegisteredAssemblyProvider : IAssemblyProvider
{
    private readonly ISupertypeRegistry registry;
    private readonly System.Lazy<System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly>> assemblies;
    public RegisteredAssemblyProvider(ISupertypeRegistry registry)
    {
        this.registry = registry;
        // ExecutionAndPublication makes concurrent first readers run CollectAssemblies only once,
        // and they all see the same list.
        this.assemblies = new System.Lazy<System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly>>(new System.Func<System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly>>(this.CollectAssemblies), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
    public System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly> Assemblies => this.assemblies.Value;
    public System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly> CollectAssemblies()
    {
        System.Collections.Generic.List<System.Reflection.Assembly> result = new();
        using (System.Collections.Generic.IEnumerator<ISupertypeRegistration> enumerator = this.registry.GetRegistrations().GetEnumerator())
        {
            while (enumerator.MoveNext())
                result.Add(enumerator.Current.GetImplementationType().Assembly);
        }
        // Two implementations in the same assembly yield that assembly only once, and the
        // immutable result cannot be altered by callers.
        return result.Distinct().ToImmutableList();
    }
}

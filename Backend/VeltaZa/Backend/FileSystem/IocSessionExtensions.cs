namespace VeltaZa.Backend.FileSystem;

/// <summary>The NHibernate session of a resolver's scope.</summary>
internal static class IocSessionExtensions
{
    public static NHibernate.ISession OpenSession(IIocResolver ioc) => ioc.OpenSession();
}

using System.Collections.Generic;

namespace VeltaZa;

/// <summary>
/// Resolves services of the current scope for code that runs outside constructor injection (the database migrations).
/// </summary>
internal interface IIocResolver
{
    /// <summary>Every registered service of type <typeparamref name="T"/>.</summary>
    IEnumerable<T> ResolveAll<T>();

    /// <summary>The scope's NHibernate session.</summary>
    NHibernate.ISession OpenSession();
}

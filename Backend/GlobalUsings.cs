// Build-wide aliases: names that stand for one type in several parts.


// NHibernate's session: Microsoft.AspNetCore.Http (implicit usings of Sdk.Web) also has an ISession. Files inside the
// Priravio.Data namespaces still see Priravio.Data.ISession (008's session wrapper contract) first, as written.
global using ISession = NHibernate.ISession;
// Microsoft's logger factory: NHibernate's namespace has an older ILoggerFactory of its own.
global using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Backend.Tests")]
[assembly: InternalsVisibleTo("QueryLanguage.Tests")]
// Castle DynamicProxy makes the remote proxies of the app-service contracts (030 ServiceProxyFactory), which are internal.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Backend.Tests")]
[assembly: InternalsVisibleTo("QueryLanguage.Tests")]

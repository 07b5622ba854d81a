using System.Reflection;

[assembly:AssemblyVersion("5.1.7.0")]

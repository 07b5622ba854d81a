/*
 * Finds logger providers in separately deployed assemblies by reflection. Master and Slave each
 * load their assembly and look up a type named after it. They check that the type is assignable to
 * LoggerProvider and has a public parameterless constructor, then create an instance. InitLogger
 * separately checks that a public static method exists and what it returns.
 */
using Priravio.Reflection;
using System;
using System.Reflection;

namespace Priravio.Logging;

internal static class LoggerFactoryInitializer
{
    public const string LOGGER_ASSEMBLY_NAME = "Priravio.Logging.NLog";
    public const string SLAVE_LOGGER_ASSEMBLY_NAME = "Priravio.Logging.Slave";

    public static LoggerProvider Master()
    {
        var toMaster = InitFactory("master", LOGGER_ASSEMBLY_NAME);
        var master = CreateInstance(toMaster);

        return master;
    }

    public static LoggerProvider Slave()
    {
        var toSlave = InitFactory("slave", SLAVE_LOGGER_ASSEMBLY_NAME);
        var slave = CreateInstance(toSlave);

        return slave;
    }

    private static Type InitFactory(string initializerName, string assemblyName)
    {
        // A null result from the loader becomes an AssemblyNotFoundException, so InitFactory
        // either returns a type or throws.
        var assembly = AssemblyUtils.LoadAssembly(assemblyName, "InitLogger", isThrow: true)
            ?? throw new AssemblyNotFoundException(assemblyName, null, null);
        // The type name is the assembly name plus ".LoggerProvider"; for example,
        // Priravio.Logging.Slave gives Priravio.Logging.Slave.LoggerProvider.
        var className = $"{assemblyName}.LoggerProvider";
        var found = assembly.GetType(className)
            ?? throw new TypeLoadException($"Can't find LoggerProvider class named {className} from assembly '{assemblyName}'");
        ValidateLoggerInitType(found);

        return found;
    }

    private static void ValidateLoggerInitType(Type initType)
    {
        var baseType = typeof(LoggerProvider);

        if (!baseType.IsAssignableFrom(initType))
            throw new TypeLoadException($"{initType.FullName} is not a valid {baseType.FullName}");

        // Activator.CreateInstance in CreateInstance needs this constructor, so this check makes a
        // missing constructor fail here with a clear message.
        var ctor = initType.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, Type.EmptyTypes);
        if (ctor is null)
            throw new MissingMethodException($"{initType.FullName} is not a valid {baseType.FullName}, should have a default constructor.");
    }

    /// <summary>
    /// The null-forgiving cast relies on ValidateLoggerInitType having already run through
    /// InitFactory.
    /// </summary>
    private static LoggerProvider CreateInstance(Type initializerType) =>
        ((LoggerProvider?)Activator.CreateInstance(initializerType))!;

    private static MethodInfo InitLogger(Type initializerType, string method, Type returnType)
    {
#pragma warning disable CS8603 // Possible null reference return.
        var found = initializerType.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
#pragma warning restore CS8603 // Possible null reference return.

        if (found is null)
            throw new MissingMethodException(initializerType.FullName, method);

        // The method's return type must be assignable to returnType: a method returning a subtype
        // passes, while one returning object fails when returnType is more specific.
        if (found.ReturnType == (Type?)null || returnType.IsAssignableFrom(found.ReturnType) == false)
            throw new MethodAccessException($"Type {initializerType.FullName} is not a valid LoggerProviderFactory, the Initialize method ReturnType does Not match," +
                $"required {returnType.FullName} actual '{found.ReturnType.FullName}'");

        return found;
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace VeltaZa.AI;

/// <summary>
/// Extensões para carregar arquivos binários de recursos do sistema de arquivos.
///
/// Lê de App_Data/Resource/SemanticFeature/v1/{path}.
/// </summary>
internal static class HttpContentAByteArrayPathExtensions
{
    /// <summary>
    /// Abre uma stream a partir de um caminho relativo à pasta de recursos.
    ///
    /// Path padrão: App_Data/Resource/SemanticFeature/v1/{path}
    /// </summary>
    public static Stream ReadFromAssembly(this Assembly assembly, string path)
    {
        var resourcePath = Path.Combine(AppContext.BaseDirectory, "App_Data", "Resource", "SemanticFeature", "v1", path);

        return File.OpenRead(resourcePath);
    }

    /// <summary>
    /// Retorna byte array do arquivo a partir de caminho relativo.
    /// </summary>
    public static byte[] ReadAllBytesFromAssembly(this Assembly assembly, string path)
    {
        using var stream = assembly.ReadFromAssembly(path);

        var buffer = new byte[stream.Length];
        var memoryStream = new MemoryStream(buffer);

        stream.CopyTo(memoryStream);

        return buffer;
    }

    /// <summary>
    /// Processa a stream do arquivo de forma assíncrona com callback.
    /// Garante que a stream seja disposta, mesmo em caso de exceção.
    /// </summary>
    public static async Task<T> ReadAsyncFromAssembly<T>(this Assembly assembly,
        string path, Func<Stream, Task<T>> callback)
    {
        using var stream = assembly.ReadFromAssembly(path);

        return await callback(stream);
    }
}

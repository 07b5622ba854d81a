/*
 * Declares the semantic startup app, identified by the fixed name SemanticStartup. It also serves
 * as a configuration model provider during app initialization.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.FileSystem.Contracts.Sources.ConfiguationFile;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     表示应用启动配置。
/// </summary>
internal class StartupApp : IStartupApp, IConfigurationModelProvider
{
    /// <summary>
    ///     获取应用名称。
    /// </summary>
    public string Name
    {
        get
        {
            return "SemanticStartup";
        }
    }

    /// <summary>
    ///     获取配置模型。
    /// </summary>
    public async ValueTask<IEnumerable<IConfigurationModel>> GetConfigurationModelAsync(AppInitContext context)
    {
        return null;
    }
}

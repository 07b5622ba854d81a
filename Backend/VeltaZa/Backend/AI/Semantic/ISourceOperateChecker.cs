/*
 * Checks a source before it is added: when its content resolve options allow semantic processing
 * of any file, the lazily resolved unzip service is forced to load. A load failure becomes an
 * InitException. Other sources complete at once without touching the service.
 */
using System;
using System.Threading.Tasks;
using Priravio.Startup.Init;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     检查插件设置内容是否符合要求。
/// </summary>
internal class SemanticSourceOperateChecker : ISourceOperateChecker
{
    private readonly ILazy<IUnzipService> _unzipService;

    public SemanticSourceOperateChecker(ILazy<IUnzipService> unzipService)
    {
        _unzipService = unzipService;
    }

    /// <inheritdoc />
    public Task CheckAdd(SourceOperateCheckContext context)
    {
        if (context.Source.ContentResolveOptions.CanAnyFileSemantic())
        {
            var service = _unzipService.GetValue();
            try
            {
                service.EnsureLoaded();
            }
            catch (Exception e)
            {
                // The caught exception is passed as the inner exception, so its stack trace
                // survives.
                throw new InitException("Torch", "AI 库加载失败：" + e.Message, e);
            }
        }
        return Task.CompletedTask;
    }
}

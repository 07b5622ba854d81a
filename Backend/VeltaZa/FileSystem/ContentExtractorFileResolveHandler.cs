/*
 * Runs each injected file resolve handler in turn on one file entry, after converting the entry,
 * pipeline context and previous artifact through FileResolve. Any non-null handler result marks
 * the file as handled. A handler's exception is logged and the loop continues. Dispose disposes
 * handlers that implement IDisposable, once.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.FileSystem;

internal class ContentExtractorFileResolveHandler(IFileResolveHandler[]handlers,ILogger<ContentExtractorFileResolveHandler> logger):IFilePipelineHandler,IDisposable
{
    private bool _disposed;

    public async ValueTask<FilePipelineArtifact<TContext>>Resolve<TContext>(TContext context,FilePipelineContext pipelineContext,FilePipelineArtifact<TContext> prev)where TContext:IFileEntry
    {
        var file=FileResolve.Resolve(context);
        var pipeline=FileResolve.Resolve(pipelineContext, file);
        var fileResolveArtifact=FileResolve.Resolve(prev);

        var handled=false;

        // Every handler runs, even after one has handled the file.
        for(int i=0;i<handlers.Length;i++)
        {
            try
            {
                var h=handlers[i];
                var artifact=await h.Resolve(file,pipeline,fileResolveArtifact);
                if(artifact==null)continue;

                handled=true;
                continue;
            }
            catch(Exception e)
            {
                logger.LogError(e,"Error resolve file '{Path}' with pipeline handler",context.Path);
            }
        }

        // If the file was handled, the incoming prev is returned unchanged, not a handler's
        // artifact. Otherwise the result is null.
        if(handled)return prev;

        return null;
    }

    public void Dispose()
    {
        // The flag keeps a repeated Dispose call from disposing the handlers twice.
        if(_disposed)
        {
            return;
        }
        _disposed=true;
        if(handlers==null)
        {
            return;
        }
        for(int i=0;i<handlers.Length;i++)
        {
            if(handlers[i] is IDisposable d)
            {
                d.Dispose();
            }
        }
    }
}

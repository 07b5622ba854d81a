/*
 * Reads text for a request, either as a whole string or as an open reader. ReadTextAsync and
 * OpenReaderAsync follow the same pattern: a check through eval_n that ends the request early,
 * then eval_m, the reader from eval_o, and eval_j in a finally block.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;

internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    public virtual async Task<string> ReadTextAsync(gh_eval_av9 request)
    {
        // When eval_n holds, eval_j is still called and null is returned.
        if (eval_n(request))
        {
            request.eval_j();
            return null;
        }

        request.eval_m();
        try
        {
            using TextReader streamReader = await eval_o(request);
            if (streamReader == null)
            {
                return null;
            }

            string text;
            // A StringReader already holds its text in memory, so it is read synchronously.
            if (streamReader is StringReader)
            {
                text = streamReader.ReadToEnd();
            }
            else
            {
                text = await streamReader.ReadToEndAsync();
            }

            // Null or empty text is returned as is, without filtering.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var filter = request.eval_b;
            // Text goes through eval_b only when the request has eval_b with a non-null eval_a.
            if (filter == null || filter.eval_a == null)
            {
                return text;
            }

            return await eval_b(text, request);
        }
        finally
        {
            // Runs after eval_m on every path, including early returns and exceptions.
            request.eval_j();
        }
    }

    public virtual async Task<string> ReadFileTextAsync(string path, gh_eval_jb context, gh_eval_hm settings)
    {
        var fileInfo = gh_eval_oe.eval_b(path);
        if (fileInfo == null || !fileInfo.Exists)
        {
            throw gh_eval_yx.eval_a(new UserFriendlyException("文件 '" + path + "' 不存在", null, null, null, LogLevel.Warning));
        }

        var file = gh_eval_awo.eval_a(fileInfo, null, null);
        return await eval_m8(new gh_eval_av9(context, settings, file, null, null, null));
    }

    public virtual async Task<TextReader> OpenReaderAsync(gh_eval_av9 request)
    {
        if (eval_n(request))
        {
            request.eval_j();
            return null;
        }

        request.eval_m();
        try
        {
            // The reader is not disposed here, so the caller owns it.
            return await eval_o(request);
        }
        finally
        {
            request.eval_j();
        }
    }

    public virtual async Task<string> ReadContentAsync(gh_eval_av9 request)
    {
        return await eval_b(request, eval_i, eval_d);
    }
}

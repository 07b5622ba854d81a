/*
 * Turns a document's extracted text into the form the context options ask for. It can skip or
 * truncate the text by length, strip empty lines, and pass it through alx.Process. eval_a wraps an
 * incoming reader and buffers it only when empty-line stripping or readable-text resolution is on.
 * The text-only eval_b reads the file through gh_eval_and when aly is set, then runs the same
 * steps. A null result means the text was skipped or could not be read.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Collections.Generic;

internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    private async Task<TextReader?> eval_a(TextReader reader, gh_eval_av9 context)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        var options = context.eval_e;
        // With neither option set, the reader is returned untouched and not disposed, and the
        // length filter is not applied; otherwise it is drained, disposed and replaced by a
        // StringReader.
        if (!options.StripEmptyLines && !options.ResolveOnlyReadableText)
        {
            return reader;
        }
        using (reader)
        {
            var text = await reader.ReadToEndAsync();
            return new StringReader(await eval_b(text, context));
        }
    }

    private async Task<string?> eval_b(string text, gh_eval_av9 context)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        var options = context.eval_e;
        var result = text;
        var filter = options.TextLengthFilter;
        if (filter != null)
        {
            int? skipGreaterThan = filter.SkipGreaterThan;
            // The skip check runs before truncation: with SkipGreaterThan 1000,
            // TruncateGreaterThan 500 and 800 characters, the text is kept and cut to 500.
            if (skipGreaterThan.HasValue && result.Length > skipGreaterThan.GetValueOrDefault())
            {
                LoggerExtensions.LogInformation(alm, "[SkipGreaterThan] File '{Path}' text length is greater than {SkipGreaterThan}, skip", new object[2]
                    {
                        gh_eval_avz.eval_h(context.eval_d.eval_c()), skipGreaterThan.GetValueOrDefault()
                    });
                return null;
            }
            int? truncateGreaterThan = filter.TruncateGreaterThan;
            if (truncateGreaterThan.HasValue && result.Length > truncateGreaterThan.GetValueOrDefault())
            {
                result = result.Substring(0, truncateGreaterThan.GetValueOrDefault());
            }
        }
        if (options.StripEmptyLines)
        {
            result = gh_eval_agc.eval_h(result);
        }
        var file = context.eval_d;
        // Processing also runs when AnalyzeLevel is at least 128, even if ResolveOnlyReadableText
        // is off.
        if (options.ResolveOnlyReadableText || (int)context.eval_a.AnalyzeLevel >= 128)
        {
            result = await alx.Process(file.eval_c(), file.eval_b(), result);
        }
        return result;
    }

    private async Task<string?> eval_b(gh_eval_av9 context)
    {
        if (!aly)
        {
            return null;
        }
        var file = context.eval_d;
        var path = file.eval_c();
        try
        {
            var text = gh_eval_and.eval_a(file.eval_c());
            // When eval_d accepts the raw text, null is returned before any filtering.
            if (eval_d(text))
            {
                return null;
            }
            return await eval_b(text, context);
        }
        catch (Exception ex)
        {
            LoggerExtensions.LogWarning(alm, ex, "Error read caj '{Path}' by PDFium Direct, {Message}", new object[2]
                {
                    path, ex.Message
                });
            return null;
        }
    }
}

/*
 * Pulls out the text after a "Modified:" line and truncates it through TruncateTextAsync. On
 * Windows with an extract host present, it runs a self-test only while the host's validity is
 * still unknown, and logs the outcome. The host self-test reads a self-test file with the default
 * extractor type and fails when no content comes back.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.ContentExtract;

namespace VeltaZa.Backend.FileSystem;

internal partial class DefaultFileContentProvider : IFileContentProvider, IAsyncInitService {
    private async Task<string> ExtractTextAfterModifiedLineAsync(string text, FileIndexingProperties context)
    {
        if (IsBlank(text))
        {
            return null;
        }

        // Ordinal search matches only the first "Modified:". If there is no match, the whole text
        // is truncated instead.
        int modifiedIndex = text.IndexOf("Modified:", StringComparison.Ordinal);
        if (modifiedIndex == -1)
        {
            return await TruncateTextAsync(text, context);
        }

        int lineEnd = text.IndexOf("\n", modifiedIndex, StringComparison.Ordinal);
        if (lineEnd == -1)
        {
            return await TruncateTextAsync(text, context);
        }

        // The substring starts at the newline itself, so the remainder keeps its leading "\n". For
        // example, "Modified: x\nBody" yields "\nBody".
        string remainder = text.Substring(lineEnd);
        if (string.IsNullOrWhiteSpace(remainder))
        {
            return null;
        }

        return await TruncateTextAsync(remainder, context);
    }

    private async Task InitializeContentExtractHostAsync()
    {
        if (!OperatingSystemInfo.IsRunningOnWindows())
        {
            return;
        }

        if (!ContentExtractHostUtility.HasExtractHost())
        {
            return;
        }

        bool? isValid = ContentExtractHostUtility.IsValid;
        // A non-null value means validity was already decided, so the self-test is skipped.
        if (isValid.HasValue)
        {
            return;
        }

        if (await SelfTestAsync())
        {
            alm.LogInformation("[ContentExtractHost] successfully initialized.");
        }
        else
        {
            alm.LogWarning("[ContentExtractHost] initialization failed.");
        }
    }

    private async Task<bool> SelfTestContentExtractHostAsync()
    {
        string selfTestPath = DatabasePaths.GetSelfTestFilePath(aln);
        (string content, Exception error) = await ContentExtractHostUtility.CheckAsync(selfTestPath, default(ExtractorType));
        // An empty result counts as failure, and the returned error is logged with the path.
        if (string.IsNullOrEmpty(content))
        {
            alm.LogWarning(error, "[ContentExtractHost].[InitFail] for self-test file {Path}", selfTestPath);
            return false;
        }

        return true;
    }
}

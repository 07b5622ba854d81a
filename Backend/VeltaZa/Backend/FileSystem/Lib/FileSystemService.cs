/*
 * Handles bookmark storage, POSIX permission reads and writes, editing of ignore files, zip
 * packing of files, and choosing a text extractor for each file extension. The four bookmark
 * methods wait on the shared `_lock` before opening their own session. Each flushes that session
 * before releasing the lock in a `finally`, so only one of them touches the bookmark table at a
 * time. The permission methods fetch POSIX info for a file or directory and then apply each
 * requested change to that object. The ignore-file helpers and `GetFilesZip` work directly on
 * disk. `GetContentReader` returns null whenever a file yields no text.
 */
using System.IO.Compression;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Priravio.Data.Uow;
using Priravio.Ddd;
using Priravio.Exceptions;
using Priravio.Module.ObjectMapper;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Domain;
using VeltaZa.Backend.FileSystem.Lib.Structures;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Structures;
using VeltaZa.Backend.Search.Contracts.Structures.Searchs;
using VeltaZa.Backend.Search.Contracts.Structures.Searchs.Results;
using VeltaZa.Common;
using VeltaZa.Common.Compatibility;
using VeltaZa.Common.Extensions;
using VeltaZa.Common.Files;
using VeltaZa.Common.OperatingSystem;
using VeltaZa.Common.Platforms;
using VeltaZa.Common.Result;
using VeltaZa.Common.Structures;

namespace VeltaZa.Backend.FileSystem.Lib;

public partial class FileSystemService : IFileSystemService
{
    /// <summary>
    /// Each ignore entry sits on its own line, so `AddToGitignore` rejects names that contain this
    /// character; such a name would otherwise be split into several entries.
    /// </summary>
    private const char GitignoreLineJoinChar = '\n';

    /// <summary>
    /// Each bookmark method opens its own session from this factory and disposes it before
    /// returning.
    /// </summary>
    private readonly ISessionFactory _sessionFactory;

    /// <summary>
    /// Maps POSIX info onto the security DTO; the bookmark methods use `Mapper` instead.
    /// </summary>
    private readonly IObjectMapper _mapper;

    private readonly ILogger<FileSystemService> _logger;

    private readonly IContentProcessor _indexer;

    private readonly IContentExtractor _contentExtractor;

    private readonly IFolderListComparer _folderListComparer;
    private readonly IConfiguration _configuration;
    private readonly IFilesColumnInfoProvider _filesColumnProvider;
    private readonly IHttpIncomingRequestHost _host;

    /// <summary>
    /// Checks that the path is rooted before it waits on the lock, so a rejected path never holds
    /// `_lock`. The filters combine: if `bookmarkType` is `Type` and `excludeTypeBookmark` is true,
    /// the result is always empty.
    /// </summary>
    public async ValueTask<TrCollection<FileBookmarkInfoDto>> GetFileBookmarkList(string path, BookmarkType? bookmarkType, ISort? sortList, bool excludeTypeBookmark)
    {
        if (!Path.IsPathRooted(path))
        {
            throw new ArgumentException($"Path '{path}' is not valid.");
        }

        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            using var session = _sessionFactory.CreateSession();

            // Loads the whole bookmark table and filters it in memory, so the path match below
            // uses a C# case-insensitive ordinal compare.
            var list = await session.Query<FileBookmarkInfo>().ToListAsync().ConfigureAwait(false);
            var normalized = path.NormalizationPath();
            // For example, a stored path "/Home/A/docs" is kept when the normalized input is
            // "/home/a/DOCS".
            list = [.. list.Where(x => string.Compare(x.Path, normalized, StringComparison.OrdinalIgnoreCase) == 0)];

            if (bookmarkType.HasValue)
            {
                list = [.. list.Where(x => x.BookmarkType == bookmarkType.Value)];
            }

            if (excludeTypeBookmark)
            {
                list = [.. list.Where(x => x.BookmarkType != BookmarkType.Type)];
            }

            // No more than `TrDefaults.DefaultMaxEachPage` entries are mapped and returned.
            var final = list.Take(TrDefaults.DefaultMaxEachPage).Select(Mapper.Map<FileBookmarkInfoDto>).ToList();
            return new TrCollection<FileBookmarkInfoDto>(final, null);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Maps the input to an entity, saves it and flushes it before the lock is released, so a later
    /// bookmark call sees the new row.
    /// </summary>
    public async ValueTask<TrNothing> Add(FileBookmarkInfoAdd add)
    {
        try
        {
            await _lock.WaitAsync().ConfigureAwait(false);

            using var session = _sessionFactory.CreateSession();
            await session.SaveAsync(Mapper.Map<FileBookmarkInfo>(add)).ConfigureAwait(false);
            session.Flush();
        }
        finally
        {
            _lock.Release();
        }
        return TrNothing.Instance;
    }

    /// <summary>
    /// Deletes every row with the given id. An id with no match deletes nothing and still returns
    /// `TrNothing.Instance`.
    /// </summary>
    public async ValueTask<TrNothing> Remove(int id)
    {
        try
        {
            await _lock.WaitAsync().ConfigureAwait(false);

            using var session = _sessionFactory.CreateSession();
            var deleted = await session.Query<FileBookmarkInfo>().Where(x => x.Id == id).FetchAsync().ConfigureAwait(false);
            foreach (var item in deleted)
            {
                await session.DeleteAsync(item).ConfigureAwait(false);
            }

            session.Flush();
        }
        finally
        {
            _lock.Release();
        }

        return TrNothing.Instance;
    }

    /// <summary>
    /// Loads the entity by id and copies the update onto it. It then merges it into the session and
    /// returns the merged entity as a DTO.
    /// </summary>
    public async ValueTask<FileBookmarkInfoDto> Update(FileBookmarkInfoUpdate update)
    {
        try
        {
            await _lock.WaitAsync().ConfigureAwait(false);

            using var session = _sessionFactory.CreateSession();
            var existing = await session.GetAsync<FileBookmarkInfo>(update.Id).ConfigureAwait(false);
            // An unknown id surfaces here as `ArgumentNullException`, before anything is written.
            ArgumentNullException.ThrowIfNull(existing);
            var mergedEntity = Mapper.Map(update, existing);

            var updatedEntity = await session.MergeAsync(mergedEntity).ConfigureAwait(false);
            session.Flush();

            return Mapper.Map<FileBookmarkInfoDto>(updatedEntity);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// The checks run in order: platform, blank path, file, directory. A path that is neither file
    /// nor directory ends in `FileNotFoundException`. The file branch and the directory branch both
    /// map the POSIX info and attach the owner access list built by `GetAccessList`.
    /// </summary>
    public async ValueTask<SecurityInfoDetailDto> GetFileSecuritySettings(string path)
    {
        if (!OperatingSystem.IsLinux())
        {
            throw new UserFriendlyException("This function can only be applied on Linux system");
        }
        else if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentNullException(nameof(path));
        }
        else if (File.Exists(path))
        {
            var info = await new FileInfo(path).GetPosixInfoAsync().ConfigureAwait(false);
            var m = _mapper.Map<SecurityInfoDetailDto>(info);
            var ownerAccessPermission = GetAccessList(info.FileAccessPermissions);
            return m.WithOwnerAccessList(ownerAccessPermission);
        }
        else if (Directory.Exists(path))
        {
            var info = await new DirectoryInfo(path).GetPosixInfoAsync().ConfigureAwait(false);
            var m = _mapper.Map<SecurityInfoDetailDto>(info);
            var ownerAccessPermission = GetAccessList(info.FileAccessPermissions);
            return m.WithOwnerAccessList(ownerAccessPermission);
        }
        else
        {
            throw new FileNotFoundException("The given path's file doesn't exist.", path);
        }
    }

    /// <summary>
    /// Uses the same order of checks as `GetFileSecuritySettings`, plus an `OsHelper.IsLinuxSystem`
    /// check that returns without doing anything. The changes run in a fixed order: permissions,
    /// group owner, password, owner. A null `Acl` or a blank string skips that step. A failure
    /// partway through leaves the earlier steps applied.
    /// </summary>
    public async ValueTask UpdateFileSecuritySettings(string path, SecurityInfoAddOrUpdate input)
    {
        if (!OperatingSystem.IsLinux())
        {
            throw new UserFriendlyException("This function can only be applied on Linux system");
        }
        else if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentNullException(nameof(path));
        }
        else if (!OsHelper.IsLinuxSystem())
        {
            return;
        }
        else if (File.Exists(path))
        {
            var info = await new FileInfo(path).GetPosixInfoAsync().ConfigureAwait(false);
            if (input.Acl != null)
            {
                // Nine entries are added, one for each owner, group or others read, write and
                // execute flag. A cleared flag contributes `S_NONE` instead of its permission bit.
                var acl = new List<FilePermissions>();
                acl.And(input.Acl.OwnerRead ? FilePermissions.S_IRUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.OwnerWrite ? FilePermissions.S_IWUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.OwnerExecute ? FilePermissions.S_IXUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupRead ? FilePermissions.S_IRGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupWrite ? FilePermissions.S_IWGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupExecute ? FilePermissions.S_IXGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersRead ? FilePermissions.S_IROTH : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersWrite ? FilePermissions.S_IWOTH : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersExecute ? FilePermissions.S_IXOTH : FilePermissions.S_NONE);

                acl.When(acl.Contains(FilePermissions.None), x => x.Add(FilePermissions.S_NONE));
                info.SetAccessPermissions(acl.ToArray());
            }

            if (!string.IsNullOrWhiteSpace(input.GroupOwner))
            {
                await info.SetGroupOwnerAsync(input.GroupOwner).ConfigureAwait(false);
            }

            if (!string.IsNullOrWhiteSpace(input.NewPassword))
            {
                info.SetPassword(input.NewPassword);
            }

            if (!string.IsNullOrWhiteSpace(input.Owner))
            {
                await info.SetOwnerAsync(input.Owner).ConfigureAwait(false);
            }
        }
        else if (Directory.Exists(path))
        {
            // Applies the same sequence of steps as the file branch, this time to the directory's
            // POSIX info.
            var info = await new DirectoryInfo(path).GetPosixInfoAsync().ConfigureAwait(false);
            if (input.Acl != null)
            {
                var acl = new List<FilePermissions>();
                acl.And(input.Acl.OwnerRead ? FilePermissions.S_IRUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.OwnerWrite ? FilePermissions.S_IWUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.OwnerExecute ? FilePermissions.S_IXUSR : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupRead ? FilePermissions.S_IRGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupWrite ? FilePermissions.S_IWGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.GroupExecute ? FilePermissions.S_IXGRP : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersRead ? FilePermissions.S_IROTH : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersWrite ? FilePermissions.S_IWOTH : FilePermissions.S_NONE);
                acl.And(input.Acl.OthersExecute ? FilePermissions.S_IXOTH : FilePermissions.S_NONE);

                acl.When(acl.Contains(FilePermissions.None), x => x.Add(FilePermissions.S_NONE));
                info.SetAccessPermissions(acl.ToArray());
            }

            if (!string.IsNullOrWhiteSpace(input.GroupOwner))
            {
                await info.SetGroupOwnerAsync(input.GroupOwner).ConfigureAwait(false);
            }

            if (!string.IsNullOrWhiteSpace(input.NewPassword))
            {
                info.SetPassword(input.NewPassword);
            }

            if (!string.IsNullOrWhiteSpace(input.Owner))
            {
                await info.SetOwnerAsync(input.Owner).ConfigureAwait(false);
            }
        }
        else
        {
            throw new FileNotFoundException("The given path's file doesn't exist.", path);
        }
    }

    /// <summary>
    /// When `gitIgnorePath` is null, the ignore file is taken from the folder that holds
    /// `fileToRemove`. A missing ignore file counts as success. Any exception becomes a failure
    /// result rather than being thrown.
    /// </summary>
    public async ValueTask<ICmdResult> RemoveFromGitignore(string fileToRemove, string? gitIgnorePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(fileToRemove))
            {
                return CmdResult.Failure(TrMessages.MessagePathCanNotBeEmpty);
            }

            var ignoreFile = gitIgnorePath ?? Path.Combine(Path.GetDirectoryName(fileToRemove), GitIgnore.GitignorePath);
            if (!File.Exists(ignoreFile))
            {
                return CmdResult.Success(TrMessages.MessageOperatedSuccessfully);
            }

            // Only the bare file name is matched. For "/repo/src/a.txt" the target is "a.txt", so
            // a line "  A.TXT " is dropped, and so is every other matching line.
            var targetName = Path.GetFileName(fileToRemove);
            var sb = new StringBuilder();
            foreach (var line in await File.ReadAllLinesAsync(ignoreFile).ConfigureAwait(false))
            {
                if (string.Compare(targetName, line.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    continue;
                }

                // Lines that are kept are rewritten with `AppendLine`, so the file gets the
                // environment's line ending and a final line break.
                sb.AppendLine(line);
            }

            await File.WriteAllTextAsync(ignoreFile, sb.ToString()).ConfigureAwait(false);
            return CmdResult.Success(TrMessages.MessageOperatedSuccessfully);
        }
        catch (Exception ex)
        {
            return CmdResult.Failure(ex.Message);
        }
    }

    /// <summary>
    /// When `fullFilePath` is null, the ignore file sits in the directory part of `newItemName`. A
    /// name that is already present (trimmed, ignoring case) returns success without writing
    /// anything.
    /// </summary>
    public async ValueTask<ICmdResult> AddToGitignore(string newItemName, string? fullFilePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(newItemName))
            {
                return CmdResult.Failure(TrMessages.MessagePathCanNotBeEmpty);
            }

            if (newItemName.Contains(GitignoreLineJoinChar))
            {
                return CmdResult.Failure(TrMessages.MessageGitignoreItemNameContainsInvalidCharacter);
            }

            var ignoreFile = fullFilePath ?? Path.Combine(Path.GetDirectoryName(newItemName), GitIgnore.GitignorePath);
            if (File.Exists(ignoreFile))
            {
                var existingLines = await File.ReadAllLinesAsync(ignoreFile).ConfigureAwait(false);
                if (existingLines.Any(it => string.Compare(it.Trim(), newItemName.Trim(), StringComparison.OrdinalIgnoreCase) == 0))
                {
                    return CmdResult.Success(TrMessages.MessageOperatedSuccessfully);
                }

                // The leading "\n" puts the new entry on its own line even when the file does not
                // end with a line break. Adding "bin" to a file that holds "obj" gives "obj\nbin".
                await File.AppendAllTextAsync(ignoreFile, $"\n{newItemName}").ConfigureAwait(false);
            }
            else
            {
                // A new ignore file is written with the bare name and no line break, which the
                // append above relies on.
                await File.WriteAllTextAsync(ignoreFile, $"{newItemName}").ConfigureAwait(false);
            }

            return CmdResult.Success(TrMessages.MessageOperatedSuccessfully);
        }
        catch (Exception ex)
        {
            return CmdResult.Failure(ex.Message);
        }
    }

    /// <summary>
    /// The caller owns the returned stream, positioned at its start. If anything fails, the stream
    /// is disposed, the error is logged and the exception is rethrown.
    /// </summary>
    public async ValueTask<Stream> GetFilesZip(string path, string[] files)
    {
        // Inside the recycle-bin folder each requested name gets
        // `TrDefaults.ProtectedFileExtension` appended, so the stored file is the one that gets
        // read.
        var seed = path.SameTextAs(Globals.RecyclebinFileFolder)
                ? files.Select(x => $"{x}.{TrDefaults.ProtectedFileExtension}")
                : (IEnumerable<string>)files;
        var memory = new MemoryStream();
        try
        {
            // `leaveOpen` is true, so disposing the archive at the end of the `try` block finishes
            // the zip but leaves `memory` open for the caller.
            using var archive = new ZipArchive(memory, ZipArchiveMode.Create, true);
            foreach (var file in seed)
            {
                var entryName = file.TruncateBehindLongerFileName();
                // The source is the name combined with `path`, while the entry inside the zip uses
                // the truncated name.
                archive.CreateEntryFromFile(file.CombinePath(path), entryName);
            }
        }
        catch (Exception ex)
        {
            memory.Dispose();
            _logger.LogError(ex, "Failed to pack files in '{Path}'", path);
            throw;
        }

        // Rewinds the stream after the archive has written its data, so the caller reads from the
        // first byte.
        memory.Position = 0;
        return memory;
    }

    /// <summary>
    /// Returns every raw line of the folder's ignore file as a set, or an empty set when that file
    /// does not exist. Lines are not trimmed and comment lines are not removed.
    /// </summary>
    private async ValueTask<UnifiedHashSet<string>> GetIncludedPath(string path)
    {
        var gitIgnoreFile = Path.Combine(path, GitIgnore.GitignorePath);
        if (!File.Exists(gitIgnoreFile))
        {
            return new UnifiedHashSet<string>();
        }
        else
        {
            var list = await File.ReadAllLinesAsync(gitIgnoreFile).ConfigureAwait(false);
            return list.ToUnifiedHashSet();
        }
    }

    /// <summary>
    /// Picks an extractor from the lowercased extension. A null result means the file gives no
    /// text.
    /// </summary>
    private async ValueTask<TextReader> GetContentReader(ContentReadContext context)
    {
        if (s_throttleReads && Random.Shared.Next(0, 100) > 80)
        {
            await Task.Delay(TimeSpan.FromSeconds(Random.Shared.Next(1, 3600)), context.GetCancellationToken());
        }

        var options = context.Options;
        var file = context.File;
        // An extension of null stays null and falls through to the default case.
        var ext = file.GetExtension()?.ToLower();
        var fullPath = file.GetFullPath();

        switch (ext)
        {
            case ".doc":
                return await ExtractToReader(context, fullPath, ExtractDocText, null);

            case ".docx":
                return await ExtractToReader(context, fullPath, ExtractDocxText, null);

            case ".odt" or ".ott" or ".dot" or ".epub" or ".ofd" or ".xps" or ".pcl":
                return await ExtractToReader(context, fullPath, ExtractDocumentText, null);

            case ".wpt":
                return await ExtractToReader(context, fullPath, ExtractDocumentText, ".doc");

            case ".wps":
                return await ExtractToReader(context, fullPath, ExtractWpsText, ".doc");

            case ".xlsx":
                return await ExtractToReader(context, fullPath, ExtractXlsxText);

            case ".xls":
                return await ExtractToReader(context, fullPath, ExtractXlsText);

            case ".pptx":
                return await ExtractToReader(context, fullPath, ExtractPptxText, null);

            case ".rtf":
                return await ExtractToReader(context, fullPath, ExtractRtfText, null);

            case ".pdf":
                return await ExtractToReader(context, fullPath, ExtractPdfTextAsync, null);

            case ".caj":
                return await ExtractToReader(context, fullPath, ExtractCajTextAsync, null);

            case ".zip":
                return await ExtractToReader(context, fullPath, ExtractZipTextAsync, null);

            case ".rar" or ".tar" or ".tar.bz2":
                return await ExtractToReader(context, fullPath, ExtractRarOrTarTextAsync, null);

            case ".7z" or ".chm" or ".swf":
                return await ExtractToReader(context, fullPath, ExtractSevenZipTextAsync, null);

            case ".xmind":
                return await ExtractToReader(context, fullPath, ExtractXmindText, null);

            // Images are read only when image text support is enabled and the options ask for OCR.
            // Native OCR is preferred when it is available, and otherwise `_ocrService` is used.
            // Each engine has its own size cap, and a file whose size equals the cap is already
            // skipped.
            case ".jpg" or ".jpeg" or ".png" or ".bmp" or ".gif" or ".webp" or ".tiff":
            {
                if (!ImageTextSupport.IsEnabled() || !options.UseOcr)
                {
                    return null;
                }

                var imageFile = GetFileInfo(file);
                if (OcrPlatform.IsNativeOcrAvailable())
                {
                    if (imageFile.Length >= s_maxNativeOcrFileSize)
                    {
                        return null;
                    }

                    try
                    {
                        // Checks for cancellation before the recognition call starts.
                        context.EnsureNotCancelled();
                        var recognized = await _nativeOcrService.RecognizeTextAsync(fullPath, context.GetCancellationToken());
                        if (string.IsNullOrEmpty(recognized))
                        {
                            return null;
                        }

                        // Returns null when recognition finds no text and also when
                        // post-processing leaves no text.
                        var text = await PostProcessText(recognized, context);
                        return string.IsNullOrEmpty(text) ? null : new StringReader(text);
                    }
                    catch (IOException ex)
                    {
                        context.ReportError(ex);
                        return null;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        context.ReportError(ex);
                        return null;
                    }
                }
                else
                {
                    if (imageFile.Length >= s_maxOcrFileSize)
                    {
                        return null;
                    }

                    try
                    {
                        context.EnsureNotCancelled();
                        var recognized = await _ocrService.RecognizeTextAsync(fullPath, context.GetCancellationToken());
                        if (string.IsNullOrEmpty(recognized))
                        {
                            return null;
                        }

                        var text = await PostProcessText(recognized, context);
                        return string.IsNullOrEmpty(text) ? null : new StringReader(text);
                    }
                    catch (IOException ex)
                    {
                        context.ReportError(ex);
                        return null;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        context.ReportError(ex);
                        return null;
                    }
                }
            }

            // These media and binary types give no text and never reach the default extractor.
            case ".mp3" or ".mp4" or ".avi" or ".rm" or ".mkv" or ".dic" or ".exe" or ".dll":
                return null;

            // Source and plain-text types are opened directly. On success the open reader is
            // passed to `WrapReader`.
            case ".json" or ".php" or ".htm" or ".html" or ".xml" or ".sql" or ".java" or ".kt" or ".cs" or ".rb" or ".js" or ".jsx" or ".ts" or ".tsx" or ".vue" or ".py" or ".ps1" or ".config" or ".sln" or ".ini" or ".md" or ".bat" or ".cmd" or ".yaml" or ".h" or ".m" or ".cpp" or ".c" or ".csproj" or ".txt":
            {
                TextReader reader = null;
                try
                {
                    reader = await OpenTextReaderAsync(fullPath);
                    if (reader == null)
                    {
                        return null;
                    }

                    return await WrapReader(reader, context);
                }
                catch (Exception ex)
                {
                    // The reader is disposed here because the caller never receives it on failure.
                    reader?.Dispose();
                    context.ReportError(ex);
                    // Without a logger the error is rethrown. With one, it is logged with the path
                    // masked and null is returned.
                    if (context.Logger == null)
                    {
                        throw;
                    }

                    context.Logger.LogWarning(ex, "Error read text for file '{Path}', {ExMessage}", PathMasker.Mask(fullPath), ex.Message);
                    return null;
                }
            }

            // Every other extension goes through the default extractor, and any reader it returns
            // is wrapped the same way as a plain-text file.
            default:
            {
                var reader = await ReadWithDefaultExtractor(context);
                if (reader == null)
                {
                    return null;
                }

                return await WrapReader(reader, context);
            }
        }
    }
}

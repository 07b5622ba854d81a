/*
 * Lists archive entries as gh_eval_awd items in three ways: streaming them through a SharpCompress
 * reader, extracting everything with SevenZip into a temporary directory and walking it, or
 * iterating a SharpZipLib ZipFile. Each method is an iterator, so its file handles stay open until
 * enumeration finishes or is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SevenZipLib;
using SharpCompress.Common;
using SharpCompress.Readers;

internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    public IEnumerable<gh_eval_awd> eval_f(System.IO.FileInfo file)
    {
        using System.IO.Stream fileStream = File.OpenRead(file.FullName);
        using IReader reader = ReaderFactory.Open(fileStream);
        while (reader.MoveToNextEntry())
        {
            IEntry entry = reader.Entry;
            string normalized = gh_eval_avz.eval_j(entry.Key);

            // The content delegate reads from the shared forward-only reader, so it must be
            // invoked before the loop advances to the next entry.
            gh_eval_awd item = new gh_eval_awd(
                normalized,
                entry.Key,
                entry.IsDirectory ? null : () =>
                {
                    var ms = new MemoryStream();
                    // Copies the entry in 80 KB chunks into memory, so the returned stream
                    // outlives the reader's position.
                    byte[] localBuffer = new byte[81920];
                    using Stream src = reader.OpenEntryStream();
                    int n;
                    while ((n = src.Read(localBuffer, 0, localBuffer.Length)) > 0)
                    {
                        ms.Write(localBuffer, 0, n);
                    }
                    // Rewind so callers read from the first byte.
                    ms.Position = 0;
                    return ms;
                });

            yield return item;
        }
    }

    /// <summary>
    /// 解压到临时目录
    /// </summary>
    public IEnumerable<gh_eval_awd> gh_eval_bgr_eval_d(System.IO.FileInfo file)
    {
        string tempDir = gh_eval_avz.eval_c(file);
        SevenZip.ExtractToDir(file.FullName, tempDir, true, true);

        DirectoryInfo tempDirInfo = new DirectoryInfo(tempDir);
        System.IO.FileSystemInfo[] allItems = tempDirInfo.GetFileSystemInfos("*.*", SearchOption.AllDirectories);

        for (int index = 0; index < allItems.Length; index++)
        {
            FileSystemInfo item = allItems[index];
            // Strips the directory plus its separator: tempDir "C:\t\x" and "C:\t\x\a\b.txt" give
            // "a\b.txt".
            string relativePath = item.FullName.Substring(tempDir.Length + 1);
            gh_eval_awd result = new gh_eval_awd(item.Name, relativePath, item, true);
            yield return result;
        }

        allItems = null;
        // Reached only when the caller enumerates every item, because there is no finally block.
        System.IO.Directory.Delete(tempDir, true);
    }

    /// <summary>
    /// 枚举Zip文件中的条目
    /// </summary>
    private IEnumerable<gh_eval_awd> eval_i(gh_eval_axi archive)
    {
        using ICSharpCode.SharpZipLib.Zip.ZipFile zipFile =
            new ICSharpCode.SharpZipLib.Zip.ZipFile(archive.eval_c());

        foreach (ZipEntry entry in zipFile)
        {
            var relativePath = entry.Name;
            // Keeps just the last segment: "a/b.txt" gives "b.txt", and a directory name ending in
            // "/" gives "".
            var normalizedPath = Path.GetFileName(relativePath);

            yield return new gh_eval_awd(normalizedPath,
                relativePath,
                entry.IsDirectory ? (Func<Stream>)null : () => zipFile.GetInputStream(entry));
        }
    }
}

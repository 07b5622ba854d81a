/*
 * Counts the file system objects under an owner's directory by reading them in pages. Checks that
 * a change carries the version that follows a file's stored version, and exposes the session
 * behind the repository. Disposal only sets a flag, written with Volatile, that ThrowIfDisposed
 * checks.
 */
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace VeltaZa.FileSystem.FileChange
{
    internal class FileChangeStore
    {
        private readonly gh_eval_ack<gh_eval_a3x> repository;
        private readonly gh_eval_a0m filePaths;
        private readonly gh_eval_awi fileSystemObjects;

        private const Int32 InitialVersion = 0;
        private Boolean disposed = false;

        public FileChangeStore(gh_eval_ack<gh_eval_a3x> Session, gh_eval_a0m FilePath, gh_eval_awi FileSystemObjectEntity, gh_eval_ayd Logger, Microsoft.Extensions.Logging.ILogger<FileChangeStore> logger)
        {
            this.repository = Session;
            this.filePaths = FilePath;
            this.fileSystemObjects = FileSystemObjectEntity;
        }

        /// <summary>
        /// Reads 1000 rows per query until a page comes back empty: 2500 objects give pages of
        /// 1000, 1000 and 500, then an empty page, and the result is 2500. Cancellation seen
        /// between pages returns the partial count, but cancellation inside a page throws.
        /// </summary>
        public async Task<Int32> CountChangesAsync(gh_eval_be4 cancellation, gh_eval_axl Owner)
        {
            var i = 0;
            var directory = Owner.Directory;
            var skip = 0;
            var take = 1000;
            var objects = fileSystemObjects.eval_a(directory);
            while (true)
            {
                List<gh_eval_a3x> batch = await objects.Skip(skip).Take(take).ToListAsync();
                if (batch == null || batch.Count == 0)
                {
                    return i;
                }

                if (cancellation.eval_o())
                {
                    return i;
                }

                foreach (var file in batch)
                {
                    // Only the number of rows matters; the row itself is not used.
                    _ = file;
                    if (cancellation.eval_o())
                    {
                        throw cancellation.eval_b();
                    }

                    i++;
                }

                skip += take;
            }
        }

        /// <summary>
        /// The message carries the formatted path and both versions to show which file and numbers
        /// disagreed.
        /// </summary>
        public static void VerifyFileVersion(gh_eval_a3x change, gh_eval_awk file)
        {
            if (!IsNextVersion(change, file))
            {
                throw new FileSystemVersionMismatchException($"File version mismatch, file: '{FormatPath(gh_eval_awo.eval_a(file))}', file.Version: {file.Version}, change.Version: {change.FileVersion}");
            }
        }

        /// <summary>
        /// A change must carry file.Version + 1: file 3 with change 4 passes, while change 3 or 5
        /// fails. Both at 0 also passes, so a file's first change may carry 0.
        /// </summary>
        private static Boolean IsNextVersion(
            gh_eval_a3x change,
            gh_eval_awk file)
        {
            if (file.Version == InitialVersion && change.FileVersion == InitialVersion)
            {
                return true;
            }

            return file.Version == change.FileVersion - 1;
        }

        private static String FormatPath(String path)
        {
            return gh_eval_ani.eval_a(path);
        }

        public ISession CurrentSession()
        {
            return gh_eval_bkp.eval_b<gh_eval_a3x>(repository);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ThrowIfDisposed()
        {
            // Any caller of this after Dispose gets ObjectDisposedException naming the concrete
            // type.
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Only Dispose(true) sets the flag, and later calls find it already set and return.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            switch (disposing)
            {
                case false: return;
                default:

                    switch (System.Threading.Volatile.Read(ref disposed))
                    {
                        case false: System.Threading.Volatile.Write(ref disposed, true); return;
                        default: return;
                    }
            }
        }
    }
}

/*
 * Holds two helpers: a reader-writer lock and static path utilities. The lock uses Monitor only
 * for short reads and updates of its state and reader count, then releases it and polls with
 * Task.Delay while it waits. A writer first claims the Writing state, so no new readers get in,
 * and then waits for the current readers to leave. PathHelper finds and caches the assembly's
 * directory, replaces trailing separators and extracts the last segment of a path.
 */
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Many readers can hold the lock at the same time, or one writer can hold it; every Enter must be
/// paired with one Exit.
/// </summary>
internal class SpinReaderWriterLock
{
    private LockState state;

    /// <summary>
    /// Counts the readers inside; a writer that has set Writing still waits until this reaches
    /// zero.
    /// </summary>
    private int readerCount;

    public void Enter(LockMode mode)
    {
        while (true)
        {
            bool acquired = false;
            bool blocked = false;
            object obj = this;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                if (mode == LockMode.Read)
                {
                    LockState current = state;
                    if (current == LockState.Free)
                    {
                        readerCount++;
                        return;
                    }

                    if (current == LockState.Writing)
                    {
                        blocked = true;
                    }
                }
                else if (mode == LockMode.Write)
                {
                    LockState current = state;
                    if (current == LockState.Free)
                    {
                        acquired = true;
                        state = LockState.Writing;
                    }
                    else if (current == LockState.Writing)
                    {
                        blocked = true;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }

            if (acquired)
            {
                // Polls until the readers drain: while readers remain, the first ten waits use
                // Task.Delay(0) and every later wait uses Task.Delay(1).
                int spins = 0;
                int readers;
                do
                {
                    obj = this;
                    lockTaken = false;
                    try
                    {
                        Monitor.Enter(obj, ref lockTaken);
                        readers = readerCount;
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(obj);
                        }
                    }

                    if (readers > 0)
                    {
                        if (spins++ >= 10)
                        {
                            Task.Delay(1).Wait();
                        }
                        else
                        {
                            Task.Delay(0).Wait();
                        }
                    }
                }
                while (readers > 0);

                return;
            }

            // The Read and Write branches above either return or set acquired or blocked, so this
            // is reached only for a mode value other than Read or Write, and it returns without
            // holding the lock.
            if (!blocked)
            {
                return;
            }

            // Waits for the writer to leave, then goes back to the top of the loop to try again,
            // because another thread may take the lock between this check and the retry.
            int waits = 0;
            LockState observed;
            do
            {
                obj = this;
                lockTaken = false;
                try
                {
                    Monitor.Enter(obj, ref lockTaken);
                    observed = state;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj);
                    }
                }

                if (observed != LockState.Free)
                {
                    if (waits++ >= 10)
                    {
                        Task.Delay(1).Wait();
                    }
                    else
                    {
                        Task.Delay(0).Wait();
                    }
                }
            }
            while (observed != LockState.Free);
        }
    }

    /// <summary>
    /// The caller's mode isn't passed in, so a waiting reader count is decremented before Writing
    /// is cleared; a writer calls this only after the readers have left, so its call finds zero
    /// readers and frees Writing.
    /// </summary>
    public void Exit()
    {
        object obj = this;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            if (readerCount > 0)
            {
                readerCount--;
            }
            else if (state == LockState.Writing)
            {
                state = LockState.Free;
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
    }

    public SpinReaderWriterLock()
    {
    }

    public enum LockMode
    {
        Read = 0,
        Write = 1,
    }

    private enum LockState
    {
        Free = 0,
        Writing = 1,
    }
}
internal class PathHelper
{
    private static string assemblyDirectory;

    public static string GetAssemblyDirectory()
    {
        if (assemblyDirectory == null)
        {
            string text = typeof(PathHelper).GetTypeInfo().Assembly.CodeBase;
            string text2 = text.Substring("file:///".Length, text.Length - "file:///".Length);
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                assemblyDirectory = Path.GetDirectoryName(text2) + Path.DirectorySeparatorChar;
            }
            else
            {
                // On other platforms the stripped "home/u/x.dll" loses its root, so "/" is
                // prepended to give "/home/u/".
                text2 = Path.DirectorySeparatorChar + text2;

                assemblyDirectory = Path.GetDirectoryName(text2) + Path.DirectorySeparatorChar;
            }
        }

        return assemblyDirectory;
    }

    public static string GetCurrentDirectory()
    {
        return Directory.GetCurrentDirectory();
    }

    /// <summary>
    /// Replaces a trailing slash or backslash with separator, or appends separator if there is
    /// none: "a/" with '\\' gives "a\", and "" gives the separator alone.
    /// </summary>
    public static string AppendSeparator(string path, char separator)
    {
        if (path != "")
        {
            char last = path[path.Length - 1];
            if (last == '\\' || last == '/')
            {
                if (last == separator)
                {
                    return path;
                }

                return path.Substring(0, path.Length - 1) + separator;
            }

            return path + separator;
        }

        return path + separator;
    }

    public static string GetLastPathSegment(string path)
    {
        // The full path comes first, so relative input resolves against the current directory.
        // Trailing separators are then skipped, so "/tmp/logs/" yields "logs" and a bare root
        // yields "".
        path = Path.GetFullPath(path);
        int end = path.Length - 1;
        while (end >= 0 && path[end] == Path.DirectorySeparatorChar)
        {
            end--;
        }

        string result = "";
        int num = end;
        while (num >= 0 && path[num] != Path.DirectorySeparatorChar)
        {
            result = path[num] + result;
            num--;
        }

        return result;
    }

    public PathHelper()
    {
    }
}

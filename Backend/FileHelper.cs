/// <summary>
/// Reads, writes, appends and deletes files by path, with lookups that fall back to embedded
/// resources. ReadText and ReadToMemoryStream first look for the file on disk. If it is absent,
/// they look in this assembly for a manifest resource named after the file. Every read and write
/// except GetFileLength and DeleteFile catches an IOException whose HRESULT equals
/// ErrorSharingViolation. It then retries after 200 ms, at most 11 times, and rethrows on the
/// twelfth such failure or on any other IOException. Each method is static, and the only shared
/// state is the constant.
/// </summary>
internal class FileHelper
{
    private const uint ErrorSharingViolation = 2147942432u;

    public static long GetFileLength(string path)
    {
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
        return fileInfo.Length;
    }

    public static string ReadText(string path, System.Text.Encoding encoding)
    {
        string text;
        if (System.IO.File.Exists(path))
        {
            int retries = 0;
            while (true)
            {
                try
                {
                    System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    string content;
                    // The caller's encoding applies only to files on disk; the resource path below
                    // always decodes as UTF-8.
                    StreamHelper.StreamToString(fileStream, out content, encoding);
                    fileStream.Dispose();
                    text = content;
                    break;
                }
                catch (System.IO.IOException ex)
                {
                    if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == unchecked((int)ErrorSharingViolation))
                    {
                        // Retries runs 0 to 10, giving 11 waits of 200 ms, about 2.2 s in all,
                        // before the next sharing failure is rethrown.
                        if (retries > 10)
                        {
                            throw ex;
                        }
                        System.Threading.Tasks.Task.Delay(200).Wait();
                        retries++;
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
        }
        else
        {
            text = null;
            System.Reflection.Assembly assembly = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(FileHelper)).Assembly;
            string assemblyName = assembly.GetName().Name;
            // The resource name joins the assembly name, ".Resources." and the file name, with the
            // directory dropped. For example, path "C:\data\x.json" in assembly "App" gives
            // "App.Resources.x.json". If there is no such resource, text stays null and null is
            // returned.
            using (System.IO.Stream stream = assembly.GetManifestResourceStream(assemblyName + ".Resources." + System.IO.Path.GetFileName(path)))
            {
                if (stream != null)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8))
                    {
                        text = reader.ReadToEnd();
                    }
                }
            }
        }
        return text;
    }

    public static System.IO.MemoryStream ReadToMemoryStream(string path)
    {
        System.IO.MemoryStream memoryStream;
        if (System.IO.File.Exists(path))
        {
            // One 32 KB buffer is reused across retries, while each attempt starts a fresh
            // MemoryStream so a failed partial read leaves no bytes behind.
            byte[] buffer = new byte[32768];
            System.IO.FileStream fileStream = null;
            int retries = 0;
            while (true)
            {
                try
                {
                    System.IO.MemoryStream result = new System.IO.MemoryStream();
                    fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    int read;
                    while ((read = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        result.Write(buffer, 0, read);
                    }
                    // Rewinds so the caller reads from the first byte rather than from the end of
                    // what was written.
                    result.Position = 0L;
                    fileStream.Dispose();
                    memoryStream = result;
                    break;
                }
                catch (System.IO.IOException ex)
                {
                    if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == unchecked((int)ErrorSharingViolation))
                    {
                        // Same bound as the other methods: 11 delayed retries, after which control
                        // falls through to the rethrow below.
                        if (retries <= 10)
                        {
                            System.Threading.Tasks.Task.Delay(200).Wait();
                            retries++;
                            continue;
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                    throw ex;
                }
            }
        }
        else
        {
            System.Reflection.Assembly assembly = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(FileHelper)).Assembly;
            string fileName = System.IO.Path.GetFileName(path);
            string assemblyName = assembly.GetName().Name;
            System.IO.Stream stream = assembly.GetManifestResourceStream(assemblyName + ".Resources." + fileName);
            // A resource stream that is already a MemoryStream is returned as it is, without a
            // copy. Any other stream is copied into a new MemoryStream, disposed, and rewound. A
            // missing resource yields null.
            memoryStream = stream as System.IO.MemoryStream;
            if (memoryStream == null && stream != null)
            {
                memoryStream = new System.IO.MemoryStream();
                stream.CopyTo(memoryStream);
                stream.Dispose();
                memoryStream.Position = 0L;
            }
        }
        return memoryStream;
    }

    public static void WriteStream(string path, System.IO.MemoryStream content)
    {
        System.IO.FileStream fileStream = null;
        int retries = 0;
        while (true)
        {
            try
            {
                // The existing file is deleted first because FileMode.CreateNew throws if the file
                // exists. The delete is inside the try, so a delete blocked by sharing is retried
                // too.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                fileStream = new System.IO.FileStream(path, System.IO.FileMode.CreateNew);
                // MemoryStream.WriteTo writes the whole buffer regardless of content's current
                // Position.
                content.WriteTo(fileStream);
                fileStream.Dispose();
            }
            catch (System.IO.IOException ex)
            {
                if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == unchecked((int)ErrorSharingViolation))
                {
                    if (retries > 10)
                    {
                        throw ex;
                    }
                    System.Threading.Tasks.Task.Delay(200).Wait();
                    retries++;
                    continue;
                }
                throw ex;
            }
            // Reached only after a write with no exception; a retry skips it through continue.
            break;
        }
    }

    public static void AppendLine(string path, string line)
    {
        int retries = 0;
        while (true)
        {
            try
            {
                // FileMode.Append creates the file if it is missing. StreamWriter writes the UTF-8
                // preamble only when the stream starts at position 0, so only a newly created or
                // empty file gets a byte-order mark.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Append))
                {
                    using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream, System.Text.Encoding.UTF8))
                    {
                        streamWriter.WriteLine(line);
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == unchecked((int)ErrorSharingViolation))
                {
                    if (retries > 10)
                    {
                        throw ex;
                    }
                    System.Threading.Tasks.Task.Delay(200).Wait();
                    retries++;
                    continue;
                }
                throw ex;
            }
            break;
        }
    }

    public static void WriteText(string path, string text, System.Text.Encoding encoding)
    {
        int retries = 0;
        while (true)
        {
            try
            {
                // As in WriteStream, the file is deleted so that CreateNew can succeed; any
                // existing content is replaced, not merged.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.CreateNew);
                System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream, encoding);
                streamWriter.Write(text);
                // The writer is disposed before the stream so that its buffered text is flushed
                // into the file while the stream is still open.
                streamWriter.Dispose();
                fileStream.Dispose();
            }
            catch (System.IO.IOException ex)
            {
                if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == unchecked((int)ErrorSharingViolation))
                {
                    if (retries > 10)
                    {
                        throw ex;
                    }
                    System.Threading.Tasks.Task.Delay(200).Wait();
                    retries++;
                    continue;
                }
                throw ex;
            }
            break;
        }
    }

    /// <summary>
    /// Deletes fileName from directory and, if recursive is set, from every subdirectory beneath
    /// it. File.Delete does nothing when the file does not exist, so folders that lack the file are
    /// passed over.
    /// </summary>
    public static void DeleteFile(string directory, string fileName, bool recursive)
    {
        // Appends a backslash so that "C:\a" and "C:\a\" both give "C:\a\f.txt". An empty
        // directory string makes the index -1 and throws IndexOutOfRangeException.
        if (directory[directory.Length - 1] != '\\')
        {
            directory += "\\";
        }
        if (!recursive)
        {
            System.IO.File.Delete(directory + fileName);
            return;
        }
        System.IO.File.Delete(directory + fileName);
        // GetDirectories returns paths that already include directory, and each one is passed back
        // in for a depth-first walk of the tree.
        string[] directories = System.IO.Directory.GetDirectories(directory);
        int index = 0;
        while (index < directories.Length)
        {
            FileHelper.DeleteFile(directories[index], fileName, recursive);
            index++;
        }
    }
}

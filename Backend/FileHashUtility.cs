/*
 * Computes MD5 and SHA-256 digests of files or streams as hex strings, compares two files by their
 * MD5 digests, and reports whether the current platform's file system is treated as
 * case-insensitive. The path and FileInfo overloads open a read stream, pass it to the stream
 * overload and dispose it afterward. The case-insensitivity answer comes from the OS platform and
 * is cached in a static field.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal static class FileHashUtility
{
    /// <summary>
    /// Null until IsFileSystemCaseInsensitive is first read; afterwards holds the detected answer.
    /// </summary>
    private static bool? s_isFileSystemCaseInsensitive;

    public static bool FilesAreEqual(string firstPath, string secondPath)
    {
        // Both files are read in full and hashed, and equality means the MD5 hex strings match.
        return GetMd5Hash(new FileInfo(firstPath)) == GetMd5Hash(new FileInfo(secondPath));
    }

    public static bool FilesAreEqual(FileInfo firstFile, FileInfo secondFile)
    {
        return GetMd5Hash(firstFile) == GetMd5Hash(secondFile);
    }

    public static string GetMd5Hash(FileInfo file)
    {
        string hash;
        FileStream stream;
        stream = file.OpenRead();
        try
        {
            hash = GetMd5Hash(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return hash;
    }

    public static string GetMd5Hash(Stream stream)
    {
        string hash;
        MD5CryptoServiceProvider md5;
        md5 = new MD5CryptoServiceProvider();
        try
        {
            // ComputeHash reads from the stream's current position to its end; BitConverter yields
            // pairs like "AB-01", and removing hyphens gives "AB01", so MD5's 16 bytes become 32
            // characters.
            hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
        }
        finally
        {
            if (md5 != null)
            {
                md5.Dispose();
            }
        }
        return hash;
    }

    public static string GetMd5Hash(string path)
    {
        string hash;
        FileStream stream;
        // FileShare.Read allows other readers while hashing but refuses openers that want write
        // access.
        stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        try
        {
            hash = GetMd5Hash(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return hash;
    }

    public static string GetSha256Hash(FileInfo file)
    {
        string hash;
        SHA256Managed sha256;
        sha256 = new SHA256Managed();
        try
        {
            FileStream stream;
            stream = file.OpenRead();
            try
            {
                // Same formatting as the MD5 path; SHA-256's 32 bytes become 64 hex characters.
                hash = BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", "");
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        finally
        {
            if (sha256 != null)
            {
                sha256.Dispose();
            }
        }
        return hash;
    }

    public static bool IsFileSystemCaseInsensitive
    {
        get
        {
            // Detection runs only while the field is null; later reads return the stored value.
            if (!s_isFileSystemCaseInsensitive.HasValue)
            {
                s_isFileSystemCaseInsensitive = new bool?(DetectFileSystemCaseInsensitivity());
            }
            return s_isFileSystemCaseInsensitive.Value;
        }
    }

    private static bool DetectFileSystemCaseInsensitivity()
    {
        switch (Environment.OSVersion.Platform)
        {
            case PlatformID.Win32S:
            case PlatformID.Win32Windows:
            case PlatformID.Win32NT:
            case PlatformID.WinCE:
            case PlatformID.Xbox:
                return true;
            case PlatformID.Unix:
                return false;
            case PlatformID.MacOSX:
                return true;
        }
        // When this throws, nothing is cached, so every read of the property detects again and
        // throws again.
        throw new PlatformNotSupportedException("Unsupported PlatformID:" + Environment.OSVersion.Platform.ToString());
    }
}

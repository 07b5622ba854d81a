/*
 * Carries file metadata as an IFileInfo without touching the file system: each property is
 * assigned once through an init accessor into a readonly field, and it stays fixed afterward.
 */
using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json;
using System;
using System.IO;

internal class FileInfoSnapshot : IFileInfo
{
  private readonly bool exists;
  private readonly bool isDirectory;
  private readonly DateTimeOffset lastModified;
  private readonly long length;
  private readonly string name;
  private readonly string physicalPath;

  /// <summary>
  /// No content is held, so every call throws NotSupportedException and callers can read only the
  /// metadata properties.
  /// </summary>
  public Stream CreateReadStream() => throw new NotSupportedException();

  public bool Exists
  {
    get => exists;
    init
    {
      exists = value;
    }
  }

  public bool IsDirectory
  {
    get => isDirectory;
    init
    {
      isDirectory = value;
    }
  }

  public DateTimeOffset LastModified
  {
    get => lastModified;
    init
    {
      lastModified = value;
    }
  }

  public long Length
  {
    get => length;
    init
    {
      length = value;
    }
  }

  public string Name
  {
    get => name;
    init
    {
      name = value;
    }
  }

  public string PhysicalPath
  {
    get => physicalPath;
    init
    {
      physicalPath = value;
    }
  }
}

/*
 * Model of a watched directory and its index settings, with the index types that a directory can
 * use.
 */
namespace VeltaZa.FileSystem.Watch;

using System;
using System.ComponentModel.DataAnnotations;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.Contracts.Directory.Convention;

internal interface IFileSystemDirectoryWatch : IFileSystemHomeModel
{
    string Directory { get; set; }
    FileResolveOptions ContentResolveOptions { get; set; }
    FileSystemIndexType IndexType { get; set; }
    /// <summary>
    /// The plain index and the semantic index each keep their own version number.
    /// </summary>
    int IndexVersion { get; set; }
    int SemanticIndexVersion { get; set; }
    FileSystemSourceStatus Status { get; set; }
    
    FileSystemAuthentication Credential { get; set; }
}

[EnumModel]
internal enum FileSystemIndexType
{
    None,
    Index = 1 << 4,
    Realtime = 1 << 5
}

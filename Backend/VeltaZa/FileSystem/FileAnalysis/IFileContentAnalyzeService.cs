/*
 * Contract for opening a text reader over a target described by FileSystemTargetInfo.
 */
namespace VeltaZa.FileSystem.FileAnalysis;

using VeltaZa.FileSystem.FileAnalysis.Convention;
using VeltaZa.FileSystem.FileChange;

internal interface IFileContentTextLoader
{
    Task<TextReader> GetTextByFileInfo(FileSystemTargetInfo targetInfo);
}

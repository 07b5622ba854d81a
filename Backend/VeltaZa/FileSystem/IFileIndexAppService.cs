namespace VeltaZa.FileSystem;

internal interface IFileIndexAppService
{
}

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 待提取内容的文件
/// </summary>
internal interface IFileInfo
{
	FileType FileType { get; }

	string GetFullName();

	FileSystemInfo GetPhysicalFileInfo();
}

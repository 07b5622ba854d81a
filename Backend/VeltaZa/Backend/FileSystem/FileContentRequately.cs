namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 文件内容读取请求
/// </summary>
internal class FileContentRequately
{
	public FileContentRequately(IFileInfo fileStore)
	{
		FileStore = fileStore;
	}

	public IFileInfo FileStore { get; }
}

using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 默认文件内容提供者：日志与构造
/// </summary>
internal partial class DefaultFileContentProvider
{
	private readonly ILogger alm;

	public DefaultFileContentProvider(ILogger<DefaultFileContentProvider> logger)
	{
		alm = logger;
	}
}

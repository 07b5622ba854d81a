/// <summary>
/// 推送给前端的消息：文本、类型（调试、提示）或级别（错误、警告、成功、信息）
/// </summary>
internal class ClientMessage
{
	public string Message { get; set; }

	public string Type { get; set; }

	public string Level { get; set; }
}

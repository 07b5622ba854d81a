/// <summary>
/// 标记：其结果无论等级都要报告的启动检查
/// </summary>
internal interface IAlwaysReportedStartupCheck
{
}

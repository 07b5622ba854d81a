/// <summary>
/// 为对象创建诊断跟踪
/// </summary>
internal interface gh_eval_bd7
{
    gh_eval_bd6 eval_om<T>(T value);

    gh_eval_bd6 eval_on<T>(T value, string? name);
}

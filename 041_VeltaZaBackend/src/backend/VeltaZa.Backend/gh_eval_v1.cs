using System;

/// <summary>
/// 当前进程的 CPU 使用限制
/// </summary>
internal static class gh_eval_v1
{
    private static gh_eval_v0 s_current = new gh_eval_v0(100f, Environment.ProcessorCount);

    public static void eval_a(gh_eval_v0 usage) => s_current = usage;

    public static gh_eval_v0 eval_f() => s_current;
}

using System;

/// <summary>
/// 选项标志
/// </summary>
[Flags]
internal enum gh_eval_bep
{
    eval_b = 1,
    eval_c = 2,
}

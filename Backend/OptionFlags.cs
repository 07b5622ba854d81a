using System;

/// <summary>
/// 选项标志
/// </summary>
[Flags]
internal enum OptionFlags
{
    eval_b = 1,
    eval_c = 2,
}

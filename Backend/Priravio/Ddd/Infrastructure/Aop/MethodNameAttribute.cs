using System;

namespace Priravio.Ddd.Infrastructure.Aop;

/// <summary>
/// The name an API action is shown under (in tracking and logs), e.g. "关闭服务".
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal class MethodNameAttribute : Attribute
{
    public MethodNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

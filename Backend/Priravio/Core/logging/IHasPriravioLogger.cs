namespace Priravio.Core.logging;

internal interface IHasPriravioLogger
{
    IPriravioLogger Logger { get; }
}

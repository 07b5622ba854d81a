/*
 * Pairs an optional benchmark target with an on/off flag.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal sealed class SelfTestRunRequestDto
{
    public SelfTestGatewayBenchmarkTarget? Target { get; set; }
    public bool Enabled { get; set; }
}

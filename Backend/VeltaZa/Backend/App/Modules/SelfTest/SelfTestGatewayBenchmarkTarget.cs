/*
 * Holds a model id and optional raw JSON parameters for a benchmark target.
 */
using System.Text.Json;

namespace VeltaZa.Backend.App.Modules.SelfTest;

internal sealed class SelfTestGatewayBenchmarkTarget
{
    public int ModelId { get; set; }
    public JsonElement? Parameters { get; set; }
}

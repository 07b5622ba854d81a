/*
 * Record holding an optional GPU setting through a plain property over a nullable backing field,
 * so the record's value equality includes that field.
 */
using Priravio.Core;
using VeltaZa.Backend.AI.Windows;

namespace VeltaZa.Backend.AI
{
    [GhEvalComponent("AI", "Default", 1)]
    public record AISetting
    {
        GpuSetting? gpu;

        public GpuSetting? Gpu
        {
            get => gpu;
            set => gpu = value;
        }

    }
}

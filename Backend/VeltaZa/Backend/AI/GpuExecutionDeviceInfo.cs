/*
 * Binds GpuInfo hardware to the Gpu device type and also sets Hardware in the constructor.
 */
namespace VeltaZa.Backend.AI {
    public class GpuExecutionDeviceInfo : ExecutionDeviceInfo<VeltaZa.AI.GpuInfo> {
        public GpuExecutionDeviceInfo(VeltaZa.AI.GpuInfo hardware) : base(ExecutionDeviceType.Gpu, hardware) {
            Hardware = hardware;
        }
    }
}

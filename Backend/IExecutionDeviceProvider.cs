/*
 * Lists remote, GPU and CPU devices, and looks up GPU details and device status by integer index.
 */
using VeltaZa.AI;

internal interface IExecutionDeviceProvider
{
    DeviceList GetRemoteDevices();

    DeviceList GetGpuDevices(bool refresh = false);

    GpuInfo GetGpuInfo(int index);

    DeviceList GetCpuDevices();

    DeviceStatus GetDeviceStatus(int index);
}

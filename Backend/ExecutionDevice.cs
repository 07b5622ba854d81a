/*
 * Wraps a typed device info together with its availability record, passing the info's Type to the
 * base descriptor.
 */
using System;
using VeltaZa.Backend.AI;

internal class ExecutionDevice<TInfo> : ExecutionDeviceDescriptor where TInfo : ExecutionDeviceInfo {
    private readonly TInfo _instance;

    public ExecutionDevice(DeviceAvailability availability, TInfo info) : base(availability, info.Type) {
        _instance = info;
    }

    public TInfo Instance {
        get => _instance;
    }

    /// <summary>
    /// Hides the base member and reads the value through base.Source.
    /// </summary>
    public new long LastFailed {
        get => base.Source.LastFailed;
    }

    public new Exception? LastException {
        get => base.Source.LastException;
    }
}

/*
 * Enumerates the machine's DXGI graphics adapters and reports each one's enumeration index and
 * dedicated video memory, so callers can pick a GPU by index or by the most memory. GetDevices
 * builds the full list and gathers errors instead of throwing, and the lookup helpers call it and
 * decide whether to rethrow. GetBestDeviceId and GetVram each run their own enumeration loop and
 * keep only the largest-memory adapter. Every enumeration creates a factory and releases it before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;

// ReSharper disable InconsistentNaming
// ReSharper disable ArrangeStaticMemberQualifier
// ReSharper disable SuspiciousTypeConversion.Global

namespace VeltaZa.AI;

/// <summary>
/// WindowsGpuDeviceUtils
/// <para>
/// TGpu device tools
/// </para>
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public static class WindowsGpuDeviceUtils
{
    /// <summary>
    /// Equality uses only DeviceId and DedicatedVideoMemory, so two infos read from separate
    /// enumerations compare equal when both values match.
    /// </summary>
    public class GpuInfo : IEquatable<GpuInfo>
    {
        public int DeviceId { get; init; }
        public ulong DedicatedVideoMemory { get; init; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"deviceId:{DeviceId}, DedicatedVideoMemory:{DedicatedVideoMemory}";
        }

        /// <inheritdoc />
        public bool Equals(GpuInfo? other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return DeviceId == other.DeviceId && DedicatedVideoMemory == other.DedicatedVideoMemory;
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type check makes an instance of a derived type unequal to a base instance
            // even when both values match.
            if (obj.GetType() != GetType()) return false;

            return Equals((GpuInfo)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(DeviceId, DedicatedVideoMemory);
        }
    }

    /// <summary>
    /// Returns the adapters found before any failure. A failure adds its exception to the out list,
    /// which stays null when nothing failed, so callers must check both the list and the
    /// exceptions.
    /// </summary>
    [SupportedOSPlatform("windows8.1")]
    public static List<GpuInfo>? GetDevices(out List<Exception>? exceptions)
    {
        List<GpuInfo> result = [];
        exceptions = null;
        var maxDedicatedVideoMemory = 0ul;
        unsafe
        {
            // A failed factory creation throws here, before the try, so it escapes to the caller
            // instead of landing in the exceptions list.
            PInvoke.CreateDXGIFactory2(0, typeof(IDXGIFactory2).GUID, out var pFactory).ThrowOnFailure();

            var factory = (IDXGIFactory2*)pFactory;


            IDXGIAdapter1* bestAdapter = null;
            try
            {
                // Enumeration is capped at ten adapter indices, so adapters at index 10 and above
                // never appear in the result.
                for (uint i = 0; i < 10; i++)
                {
                    IDXGIAdapter1* pAdapter;
                    var result2 = factory->EnumAdapters1(i, &pAdapter);
                    if (result2.Failed)
                    {
                        // DXGI_ERROR_NOT_FOUND marks the end of the adapter list and ends the loop
                        // quietly. Any other failure throws and is recorded by the catch below.
                        if (result2 == HRESULT.DXGI_ERROR_NOT_FOUND) break;
                        result2.ThrowOnFailure();
                        break;
                    }

                    var desc = pAdapter->GetDesc1();
                    // The first adapter always becomes the best one, so an adapter with zero
                    // dedicated memory can still be chosen when it is the only one.
                    if (bestAdapter == null || desc.DedicatedVideoMemory > maxDedicatedVideoMemory)
                    {
                        maxDedicatedVideoMemory = desc.DedicatedVideoMemory;
                        bestAdapter = pAdapter;
                    }

                    result.Add(new GpuInfo
                    {
                        DeviceId = (int)i,
                        DedicatedVideoMemory = desc.DedicatedVideoMemory
                    });
                }
            }
            catch (Exception ex)
            {
                exceptions ??= [];
                exceptions.Add(ex);
            }
            finally
            {
                if (bestAdapter != null)
                {
                    bestAdapter->Release();
                }

                if (factory != null)
                {
                    factory->Release();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// When at least one adapter was listed, a missing deviceId returns null and any collected
    /// exceptions are ignored. The first exception is thrown only when the list is empty.
    /// </summary>
    [SupportedOSPlatform("windows8.1")]
    public static GpuInfo? GetSpecifiedDevice(int deviceId)
    {
        var devices = GetDevices(out var exceptions);
        if (devices != null && devices.Count != 0)
        {
            return devices.FirstOrDefault(x => x.DeviceId == deviceId);
        }

        if (exceptions is { Count: > 0 }) throw exceptions[0];
        return null;
    }

    /// <summary>
    /// OrderByDescending is a stable sort, so ties keep enumeration order. For example, memories
    /// {0: 8 GB, 1: 8 GB, 2: 4 GB} give device 0.
    /// </summary>
    [SupportedOSPlatform("windows8.1")]
    public static GpuInfo? GetBestDevice()
    {
        var devices = GetDevices(out var exceptions);
        if (devices != null && devices.Count > 0)
            return devices.OrderByDescending(x => x.DedicatedVideoMemory).First();

        if (exceptions is { Count: > 0 }) throw exceptions[0];
        return null;
    }

    /// <summary>
    /// A List argument binds to this overload rather than the IList one. An empty list makes First
    /// throw InvalidOperationException, and a null list throws as well.
    /// </summary>
    public static GpuInfo? GetBestDevice(List<GpuInfo> devices) =>
        devices.OrderByDescending(x => x.DedicatedVideoMemory).First();

    /// <summary>
    /// Returns null for a null or empty list instead of throwing.
    /// </summary>
    public static GpuInfo? GetBestDevice(IList<GpuInfo> devices)
    {
        if (devices != null && devices.Count > 0)
            return devices.OrderByDescending(x => x.DedicatedVideoMemory).First();

        return null;
    }

    /// <summary>
    /// Exceptions thrown inside pass to the caller unchanged, and null is returned only when no
    /// adapter was enumerated.
    /// </summary>
    [SupportedOSPlatform("windows8.1")]
    private static unsafe GpuInfo? GetBestDeviceId()
    {
        int? deviceId = null;
        var dedicatedVideoMemory = 0ul;
        try
        {
            PInvoke.CreateDXGIFactory2(0, typeof(IDXGIFactory2).GUID, out var pFactory).ThrowOnFailure();
            var factory = (IDXGIFactory2*)pFactory;

            IDXGIAdapter1* bestAdapter = null;
            uint i = 0;
            do
            {
                IDXGIAdapter1* pAdapter;
                var result = factory->EnumAdapters1(i, &pAdapter);
                if (result.Failed)
                {
                    if (result != HRESULT.DXGI_ERROR_NOT_FOUND)
                    {
                        result.ThrowOnFailure();
                    }

                    // In a do-while loop, continue jumps to the condition, so setting i to 0 makes
                    // `i != 0` false and ends the loop when enumeration runs out of adapters.
                    i = 0;
                    continue;
                }

                var desc = pAdapter->GetDesc1();
                if (bestAdapter == null || desc.DedicatedVideoMemory > dedicatedVideoMemory)
                {
                    dedicatedVideoMemory = desc.DedicatedVideoMemory;
                    bestAdapter = pAdapter;
                    deviceId = (int)i;
                }

                i++;
            } while (i != 0);

            if (bestAdapter != null)
            {
                bestAdapter->Release();
            }

            if (factory != null)
            {
                factory->Release();
            }
        }
        catch (Exception)
        {
            throw;
        }

        if (deviceId != null)
            return new GpuInfo
            {
                DeviceId = deviceId.Value,
                DedicatedVideoMemory = dedicatedVideoMemory
            };
        return null;
    }

    /// <summary>
    /// Returns the largest dedicated video memory in bytes. Every exception is swallowed, so a
    /// failure returns 0 or the best value found before the failure.
    /// </summary>
    [SupportedOSPlatform("windows8.1")]
    public static unsafe ulong GetVram()
    {
        var dedicatedVideoMemory = 0ul;
        try
        {
            PInvoke.CreateDXGIFactory2(0, typeof(IDXGIFactory2).GUID, out var pFactory).ThrowOnFailure();
            var factory = (IDXGIFactory2*)pFactory;

            IDXGIAdapter1* bestAdapter = null;
            uint i = 0;
            do
            {
                IDXGIAdapter1* pAdapter;
                var result = factory->EnumAdapters1(i, &pAdapter);
                if (result.Failed)
                {
                    if (result != HRESULT.DXGI_ERROR_NOT_FOUND)
                    {
                        result.ThrowOnFailure();
                    }

                    i = 0;
                    continue;
                }

                var desc = pAdapter->GetDesc1();
                if (bestAdapter == null || desc.DedicatedVideoMemory > dedicatedVideoMemory)
                {
                    dedicatedVideoMemory = desc.DedicatedVideoMemory;
                    bestAdapter = pAdapter;
                }

                i++;
            } while (i != 0);

            if (bestAdapter != null)
            {
                bestAdapter->Release();
            }

            if (factory != null)
            {
                factory->Release();
            }
        }
        catch (Exception)
        {
        }

        return dedicatedVideoMemory;
    }

    /// <summary>
    /// Checks the architecture of the operating system, which can differ from the architecture of
    /// the running process.
    /// </summary>
    public static bool IsArm64()
    {
        return RuntimeInformation.OSArchitecture == Architecture.Arm64;
    }
}

// Stand-in for the source that Microsoft.Windows.CsWin32 (not served by any registry here) generates into the program
// for 013's WindowsGpuDeviceUtils: CreateDXGIFactory2, HRESULT, IDXGIFactory2, IDXGIAdapter1 and DXGI_ADAPTER_DESC1,
// declared as CsWin32 declares them (COM calls through the interfaces' vtables). Only Windows calls them; on other systems
// the callers take the code's own portable path (OperatingSystem.IsWindows).
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;

namespace Windows.Win32
{
    internal static unsafe partial class PInvoke
    {
        [DllImport("dxgi.dll", ExactSpelling = true, EntryPoint = "CreateDXGIFactory2")]
        [SupportedOSPlatform("windows8.1")]
        private static extern HRESULT CreateDXGIFactory2Native(uint flags, Guid* riid, void** ppFactory);

        [SupportedOSPlatform("windows8.1")]
        internal static unsafe HRESULT CreateDXGIFactory2(uint flags, in Guid riid, out void* ppFactory)
        {
            fixed (Guid* riidLocal = &riid)
            {
                void* factory;
                var hr = CreateDXGIFactory2Native(flags, riidLocal, &factory);
                ppFactory = factory;
                return hr;
            }
        }
    }
}

namespace Windows.Win32.Foundation
{
    [StructLayout(LayoutKind.Sequential)]
    internal readonly struct HRESULT : IEquatable<HRESULT>
    {
        internal readonly int Value;

        internal HRESULT(int value) => Value = value;

        internal static readonly HRESULT DXGI_ERROR_NOT_FOUND = new(unchecked((int)0x887A0002));

        internal bool Succeeded => Value >= 0;

        internal bool Failed => Value < 0;

        internal HRESULT ThrowOnFailure()
        {
            Marshal.ThrowExceptionForHR(Value);
            return this;
        }

        public static bool operator ==(HRESULT left, HRESULT right) => left.Value == right.Value;

        public static bool operator !=(HRESULT left, HRESULT right) => !(left == right);

        public bool Equals(HRESULT other) => Value == other.Value;

        public override bool Equals(object? obj) => obj is HRESULT other && Equals(other);

        public override int GetHashCode() => Value;

        public override string ToString() => $"0x{Value:X8}";
    }
}

namespace Windows.Win32.Graphics.Dxgi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal unsafe struct DXGI_ADAPTER_DESC1
    {
        internal fixed char Description[128];
        internal uint VendorId;
        internal uint DeviceId;
        internal uint SubSysId;
        internal uint Revision;
        internal nuint DedicatedVideoMemory;
        internal nuint DedicatedSystemMemory;
        internal nuint SharedSystemMemory;
        internal Windows.Win32.Foundation.LUID AdapterLuid;
        internal uint Flags;
    }

    /// <summary>IDXGIAdapter1 (vtable: IUnknown 0-2, IDXGIObject 3-6, IDXGIAdapter 7-9, GetDesc1 10).</summary>
    [Guid("29038F61-3839-4626-91FD-086879011A05")]
    internal unsafe struct IDXGIAdapter1
    {
        private void** lpVtbl;

        internal uint Release()
        {
            fixed (IDXGIAdapter1* self = &this)
            {
                return ((delegate* unmanaged[Stdcall]<IDXGIAdapter1*, uint>)lpVtbl[2])(self);
            }
        }

        internal DXGI_ADAPTER_DESC1 GetDesc1()
        {
            fixed (IDXGIAdapter1* self = &this)
            {
                DXGI_ADAPTER_DESC1 desc;
                ((delegate* unmanaged[Stdcall]<IDXGIAdapter1*, DXGI_ADAPTER_DESC1*, HRESULT>)lpVtbl[10])(self, &desc).ThrowOnFailure();
                return desc;
            }
        }
    }

    /// <summary>IDXGIFactory2 (vtable: IUnknown 0-2, IDXGIObject 3-6, IDXGIFactory 7-11, IDXGIFactory1 EnumAdapters1 12).</summary>
    [Guid("50C83A1C-E072-4C48-87B0-3630FA36A6D0")]
    internal unsafe struct IDXGIFactory2
    {
        private void** lpVtbl;

        internal uint Release()
        {
            fixed (IDXGIFactory2* self = &this)
            {
                return ((delegate* unmanaged[Stdcall]<IDXGIFactory2*, uint>)lpVtbl[2])(self);
            }
        }

        internal HRESULT EnumAdapters1(uint adapter, IDXGIAdapter1** ppAdapter)
        {
            fixed (IDXGIFactory2* self = &this)
            {
                return ((delegate* unmanaged[Stdcall]<IDXGIFactory2*, uint, IDXGIAdapter1**, HRESULT>)lpVtbl[12])(self, adapter, ppAdapter);
            }
        }
    }
}

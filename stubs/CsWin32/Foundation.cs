// Stand-in for more of the source Microsoft.Windows.CsWin32 (not served here) generates: the Win32 value types that 013's
// hand-copied DXGI declarations refer to (BOOL, RECT, HMONITOR, DXGI_FORMAT and CsWin32's fixed-length array structs).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    [StructLayout(LayoutKind.Sequential)]
    internal readonly struct BOOL
    {
        internal readonly int Value;

        internal BOOL(bool value) => Value = value ? 1 : 0;

        public static implicit operator bool(BOOL value) => value.Value != 0;

        public static implicit operator BOOL(bool value) => new(value);
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        internal int left;
        internal int top;
        internal int right;
        internal int bottom;
    }
}

namespace Windows.Win32.Graphics.Gdi
{
    [StructLayout(LayoutKind.Sequential)]
    internal readonly struct HMONITOR
    {
        internal readonly nint Value;

        internal HMONITOR(nint value) => Value = value;
    }
}

namespace Windows.Win32.Graphics.Dxgi.Common
{
    internal enum DXGI_FORMAT
    {
        DXGI_FORMAT_UNKNOWN = 0,
        DXGI_FORMAT_R32G32B32A32_FLOAT = 2,
        DXGI_FORMAT_R16G16B16A16_FLOAT = 10,
        DXGI_FORMAT_R10G10B10A2_UNORM = 24,
        DXGI_FORMAT_R8G8B8A8_UNORM = 28,
        DXGI_FORMAT_R8G8B8A8_UNORM_SRGB = 29,
        DXGI_FORMAT_B8G8R8A8_UNORM = 87,
        DXGI_FORMAT_B8G8R8A8_UNORM_SRGB = 91,
    }

    [InlineArray(1025)]
    internal struct __DXGI_RGB_1025
    {
        private DXGI_RGB _element0;
    }

    [InlineArray(1025)]
    internal struct __float_1025
    {
        private float _element0;
    }
}

namespace Windows.Win32.Graphics.Dxgi
{
    [InlineArray(32)]
    internal struct __char_32
    {
        private char _element0;
    }
}

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32.Foundation
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct HWND : IEquatable<HWND>
    {
        internal readonly void* Value;

        internal HWND(void* value)
        {
            Value = value;
        }

        internal HWND(nint value)
            : this((void*)value)
        {
        }

        // Available to simplify/speed up invalid handle checks
        internal static HWND Null => default;

        internal bool IsNull => Value == default(HWND);

        public static implicit operator void*(HWND value) => value.Value;

        public static explicit operator HWND(void* value) => new(value);

        public static bool operator ==(HWND left, HWND right) => left.Value == right.Value;

        public static bool operator !=(HWND left, HWND right) => !(left == right);

        /// <inheritdoc/>
        public bool Equals(HWND other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is HWND other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{(nuint)this.Value:x}";

        // Provided by generator
        public static implicit operator nint(HWND value) => (nint)value.Value;

        // Provided by generator
        public static explicit operator HWND(nint value) => new(value.ToPointer());

        // Provided by generator
        public static explicit operator HWND(nuint value) => new(value.ToPointer());

        public static implicit operator HANDLE(HWND value) => new HANDLE(value.Value);
    }
}

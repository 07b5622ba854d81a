using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32.Foundation
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.205+c676a8cdc6.RR")]
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct HMODULE : IEquatable<HMODULE>
    {
        internal readonly void* Value;

        internal HMODULE(void* value)
        {
            Value = value;
        }

        internal HMODULE(nint value)
            : this((void*)value)
        {
        }

        // Available to simplify/speed up invalid handle checks
        internal static HMODULE Null => default;

        internal bool IsNull => Value == default(HMODULE);

        public static implicit operator void*(HMODULE value) => value.Value;

        public static explicit operator HMODULE(void* value) => new(value);

        public static bool operator ==(HMODULE left, HMODULE right) => left.Value == right.Value;

        public static bool operator !=(HMODULE left, HMODULE right) => !(left == right);

        /// <inheritdoc/>
        public bool Equals(HMODULE other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is HMODULE other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{(nuint)this.Value:x}";

        // Provided by generator
        public static implicit operator nint(HMODULE value) => (nint)value.Value;

        // Provided by generator
        public static explicit operator HMODULE(nint value) => new(value.ToPointer());

        // Provided by generator
        public static explicit operator HMODULE(nuint value) => new(value.ToPointer());

        public static implicit operator HINSTANCE(HMODULE value) => new HINSTANCE(value.Value);
    }
}

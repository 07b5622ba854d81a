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
    internal readonly unsafe struct HINSTANCE : IEquatable<HINSTANCE>
    {
        internal readonly void* Value;

        internal HINSTANCE(void* value)
        {
            Value = value;
        }

        internal HINSTANCE(nint value)
            : this((void*)value)
        {
        }

        // Available to simplify/speed up invalid handle checks
        internal static HINSTANCE Null => default;

        internal bool IsNull => Value == default(HINSTANCE);

        public static implicit operator void*(HINSTANCE value) => value.Value;

        public static explicit operator HINSTANCE(void* value) => new(value);

        public static bool operator ==(HINSTANCE left, HINSTANCE right) => left.Value == right.Value;

        public static bool operator !=(HINSTANCE left, HINSTANCE right) => !(left == right);

        /// <inheritdoc/>
        public bool Equals(HINSTANCE other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is HINSTANCE other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{(nuint)this.Value:x}";

        // Provided by generator
        public static implicit operator nint(HINSTANCE value) => (nint)value.Value;

        // Provided by generator
        public static explicit operator HINSTANCE(nint value) => new(value.ToPointer());

        // Provided by generator
        public static explicit operator HINSTANCE(nuint value) => new(value.ToPointer());

        public static implicit operator HMODULE(HINSTANCE value) => new HMODULE(value.Value);
    }
}

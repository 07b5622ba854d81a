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
    internal readonly unsafe struct HANDLE : IEquatable<HANDLE>
    {
        internal readonly void* Value;

        internal HANDLE(void* value)
        {
            Value = value;
        }

        internal HANDLE(nint value)
            : this((void*)value)
        {
        }

        // Available to simplify/speed up invalid handle checks
        internal static HANDLE Null => default;

        internal bool IsNull => Value == default(HANDLE);

        public static implicit operator void*(HANDLE value) => value.Value;

        public static explicit operator HANDLE(void* value) => new(value);

        public static bool operator ==(HANDLE left, HANDLE right) => left.Value == right.Value;

        public static bool operator !=(HANDLE left, HANDLE right) => !(left == right);

        /// <inheritdoc/>
        public bool Equals(HANDLE other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is HANDLE other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{(nuint)this.Value:x}";

        // Provided by generator
        public static implicit operator nint(HANDLE value) => (nint)value.Value;

        // Provided by generator
        public static explicit operator HANDLE(nint value) => new(value.ToPointer());

        // Provided by generator
        public static explicit operator HANDLE(nuint value) => new(value.ToPointer());
    }
}

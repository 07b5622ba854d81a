/*
 * Declares Shared, a marker attribute for types and their members that carries two public boolean
 * flags and is excluded from code coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace VeltaZa.Backend
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    internal sealed class Shared : Attribute
    {
        public bool Shared_ClientStatus;
        public bool Shared_OwnerStatus;
    }
}

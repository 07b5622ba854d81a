/*
 * Stores one performance mode for battery use and one for mains power, and compares settings by
 * value on those two modes only. Id is left out of equality and hashing, so two settings with
 * different Ids but the same modes are equal. The mode-taking constructors turn Unset into Normal.
 */
using Microsoft.Win32.SafeHandles;
using System;

namespace VeltaZa.FileSystem
{
    [System.Diagnostics.DebuggerDisplay("OnBattery = {OnBattery}, OnPower = {OnPower}")]
    internal class PerformanceModeSetting : IEquatable<PerformanceModeSetting>
    {
        public string Id { get; set; }

        public PerformanceMode OnBattery { get; set; }
        public PerformanceMode OnPower { get; set; }

        public PerformanceModeSetting()
        {

        }
        /// <summary>
        /// Argument order matches the two-mode constructor (power first), and any Unset in the
        /// source becomes Normal.
        /// </summary>
        public PerformanceModeSetting(PerformanceModeSetting setting) : this(setting.OnPower, setting.OnBattery) { }
        public PerformanceModeSetting(PerformanceMode mode) : this(mode, mode) { }

        public PerformanceModeSetting(PerformanceMode mode_onPower, PerformanceMode mode_onBattery)
        {
            this.OnPower = mode_onPower == PerformanceMode.Unset ? PerformanceMode.Normal : mode_onPower;
            this.OnBattery = mode_onBattery == PerformanceMode.Unset ? PerformanceMode.Normal : mode_onBattery;
        }

        public bool Equals(PerformanceModeSetting other)
        {
            if (null == other)
                return false;

            return Equals(this.OnPower, other.OnPower) && Equals(this.OnBattery, other.OnBattery);
        }

        public override bool Equals(object obj)
        {
            // The exact GetType check runs first, so a subclass instance never equals a base
            // instance even with matching modes.
            if (null == obj)
                return false;
            else if (obj.GetType() != this.GetType())
                return false;
            else if (ReferenceEquals(this, obj))
                return true;
            else
                return Equals((PerformanceModeSetting)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, keeping equal settings in the same hash
            // bucket.
            return HashCode.Combine((int)this.OnBattery, (int)this.OnPower);
        }

        /// <summary>
        /// Static object.Equals returns true for two nulls and false for one null before reaching
        /// the override.
        /// </summary>
        public static bool operator ==(PerformanceModeSetting left, PerformanceModeSetting right) => Equals(left, right);

        public static bool operator !=(PerformanceModeSetting left, PerformanceModeSetting right) => !Equals(left, right);
    }
}

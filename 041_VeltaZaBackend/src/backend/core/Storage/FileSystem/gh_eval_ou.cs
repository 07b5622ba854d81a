using Microsoft.Win32.SafeHandles;
using System;

namespace VeltaZa.FileSystem
{
    [System.Diagnostics.DebuggerDisplay("OnBattery = {OnBattery}, OnPower = {OnPower}")]
    internal class gh_eval_ou : IEquatable<gh_eval_ou>
    {
        public string Id { get; set; }

        public PerformanceMode OnBattery { get; set; }
        public PerformanceMode OnPower { get; set; }

        public gh_eval_ou()
        {

        }
        public gh_eval_ou(gh_eval_ou setting) : this(setting.OnPower, setting.OnBattery) { }
        public gh_eval_ou(PerformanceMode mode) : this(mode, mode) { }

        public gh_eval_ou(PerformanceMode mode_onPower, PerformanceMode mode_onBattery)
        {
            this.OnPower = mode_onPower == PerformanceMode.Unset ? PerformanceMode.Normal : mode_onPower;
            this.OnBattery = mode_onBattery == PerformanceMode.Unset ? PerformanceMode.Normal : mode_onBattery;
        }

        public bool Equals(gh_eval_ou other)
        {
            if (null == other)
                return false;

            return Equals(this.OnPower, other.OnPower) && Equals(this.OnBattery, other.OnBattery);
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;
            else if (obj.GetType() != this.GetType())
                return false;
            else if (ReferenceEquals(this, obj))
                return true;
            else
                return Equals((gh_eval_ou)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine((int)this.OnBattery, (int)this.OnPower);
        }

        public static bool operator ==(gh_eval_ou left, gh_eval_ou right) => Equals(left, right);

        public static bool operator !=(gh_eval_ou left, gh_eval_ou right) => !Equals(left, right);
    }
}

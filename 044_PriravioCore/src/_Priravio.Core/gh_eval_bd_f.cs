using System;

namespace Priravio.Core
{
    #region  struct gh_eval_yl
    internal struct gh_eval_yl<T0>
    {
        public readonly bool HasNonNullValue;
        public readonly bool HasValue;
        public readonly bool eval_c;
        public readonly T0 f;

        public override bool Equals(object obj) => obj != null && obj.GetType() == ownType && this.Equals((gh_eval_yl<T0>)obj);

        private int cachedHashCode;
        public override int GetHashCode()
        {
            if (cachedHashCode == 0)
            {
                cachedHashCode = f != null ? f.GetHashCode() : ownType.GetHashCode();
            }
            return cachedHashCode;
        }

        public static readonly gh_eval_yl<T0> b = new gh_eval_yl<T0>(default(T0));

        [System.Runtime.CompilerServices.SpecialName]
        public static bool AreEqual(gh_eval_yl<T0> lhs, gh_eval_yl<T0> rhs) => lhs.Equals(rhs);

        [System.Runtime.CompilerServices.SpecialName]
        public static bool AreNotEqual(gh_eval_yl<T0> lhs, gh_eval_yl<T0> rhs) => !lhs.Equals(rhs);

        public bool Equals(gh_eval_yl<T0> other) => other.HasNonNullValue == HasNonNullValue && other.HasValue == HasValue ? (other.f == null ? f == null : f != null && f.Equals((object)other.f)) : false;

        private static readonly Type ownType = typeof(gh_eval_yl<T0>);

        public gh_eval_yl(T0 value)
        {
            this.f = value;
            this.HasNonNullValue = value != null;
            this.HasValue = true;
            this.eval_c = true;
            cachedHashCode = 0;
        }
    }
    #endregion
}

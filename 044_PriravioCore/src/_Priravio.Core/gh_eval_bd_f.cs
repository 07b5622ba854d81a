using System;

namespace Priravio.Core
{
    #region  struct gh_eval_yl
    internal struct gh_eval_yl<T0>
    {
        public readonly bool eval_e;
        public readonly bool eval_d;
        public readonly bool eval_c;
        public readonly T0 f;

        public override bool Equals(object obj) => obj != null && obj.GetType() == ownType && this.eval_a((gh_eval_yl<T0>)obj);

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
        public static bool eval_b(gh_eval_yl<T0> lhs, gh_eval_yl<T0> rhs) => lhs.eval_a(rhs);

        [System.Runtime.CompilerServices.SpecialName]
        public static bool eval_a(gh_eval_yl<T0> lhs, gh_eval_yl<T0> rhs) => !lhs.eval_a(rhs);

        public bool eval_a(gh_eval_yl<T0> other) => other.eval_e == eval_e && other.eval_d == eval_d ? (other.f == null ? f == null : f != null && f.Equals((object)other.f)) : false;

        private static readonly Type ownType = typeof(gh_eval_yl<T0>);

        public gh_eval_yl(T0 value)
        {
            this.f = value;
            this.eval_e = value != null;
            this.eval_d = true;
            this.eval_c = true;
            cachedHashCode = 0;
        }
    }
    #endregion
}

/*
 * Wraps a value of any type with flags saying it was set and whether it is non-null, giving
 * value-based equality and a hash computed on first request.
 */
using System;

namespace Priravio.Core
{
    #region  struct gh_eval_yl
    internal struct CachedValue<T0>
    {
        public readonly bool HasNonNullValue;
        public readonly bool HasValue;
        public readonly bool eval_c;
        public readonly T0 Value;

        /// <summary>
        /// Checking the exact runtime type before unboxing makes other types, including other type
        /// arguments, return false instead of throwing.
        /// </summary>
        public override bool Equals(object obj) => obj != null && obj.GetType() == ownType && this.Equals((CachedValue<T0>)obj);

        private int cachedHashCode;
        public override int GetHashCode()
        {
            if (cachedHashCode == 0)
            {
                // Null values hash to the struct type's own hash; a computed hash of zero is
                // recomputed on every call.
                cachedHashCode = Value != null ? Value.GetHashCode() : ownType.GetHashCode();
            }
            return cachedHashCode;
        }

        /// <summary>
        /// Unlike default(CachedValue&lt;T0&gt;), this has HasValue set, so the two compare
        /// unequal.
        /// </summary>
        public static readonly CachedValue<T0> Default = new CachedValue<T0>(default(T0));

        [System.Runtime.CompilerServices.SpecialName]
        public static bool AreEqual(CachedValue<T0> lhs, CachedValue<T0> rhs) => lhs.Equals(rhs);

        [System.Runtime.CompilerServices.SpecialName]
        public static bool AreNotEqual(CachedValue<T0> lhs, CachedValue<T0> rhs) => !lhs.Equals(rhs);

        /// <summary>
        /// Both flags must match first; then two nulls are equal, otherwise Value.Equals decides.
        /// </summary>
        public bool Equals(CachedValue<T0> other) => other.HasNonNullValue == HasNonNullValue && other.HasValue == HasValue ? (other.Value == null ? Value == null : Value != null && Value.Equals(other.Value)) : false;

        private static readonly Type ownType = typeof(CachedValue<T0>);

        public CachedValue(T0 value)
        {
            this.Value = value;
            this.HasNonNullValue = value != null;
            this.HasValue = true;
            this.eval_c = true;
            cachedHashCode = 0;
        }
    }
    #endregion
}

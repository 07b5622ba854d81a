/*
 * Identifies a piece of state by scope, name and an optional qualifier, built from parts or parsed
 * from dotted text. Equality and hashing use only scope and name, so two keys that differ only in
 * qualifier are equal and share a dictionary slot.
 */
using System;

namespace VeltaZa.FileSystem
{
    internal struct StateKey : IEquatable<StateKey>
    {
        private readonly string scope;
        private readonly string name;
        private readonly string qualifier;

        public StateKey(string scope, string name, string qualifier = null)
        {
            this.name = name;
            this.scope = scope;
            this.qualifier = qualifier;
        }

        /// <summary>
        /// "a.b" gives qualifier null and "a.b.c" gives qualifier "c". "a" and "a.b.c.d" throw
        /// InvalidCastException, and a null key throws when Split is called.
        /// </summary>
        public StateKey(string key)
        {
            string[] parts = key.Split('.', StringSplitOptions.None);
            if (parts.Length != 2 && parts.Length != 3)
                throw new InvalidCastException("StateKey format error, could not convert '" + key + "' to StateKey");

            scope = parts[0];
            name = parts[1];
            qualifier = parts.Length == 3 ? parts[2] : null;
        }

        public readonly string Scope => scope;

        public readonly string Name => name;

        public readonly string Qualifier => qualifier;

        public string GetScope()
        {
            return Scope;
        }

        /// <summary>
        /// Qualifier is ignored, so "s.n.x" equals "s.n.y".
        /// </summary>
        public bool Equals(StateKey other)
        {
            return Name == other.Name && Scope == other.Scope;
        }

        public override bool Equals(object obj)
        {
            return obj is StateKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal keys always get equal
            // hashes.
            return HashCode.Combine(Name, Scope);
        }

        public static bool operator ==(StateKey left, StateKey right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(StateKey left, StateKey right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// With a null qualifier this gives "s.n." with a trailing dot. Parsing that text back
        /// yields three parts and an empty-string qualifier instead of null.
        /// </summary>
        public override string ToString()
        {
            return $"{Scope}.{Name}.{Qualifier}";
        }
    }
}

/*
 * Wraps a value with an id and its creation time, and marks completion by setting the flag and
 * timestamp together in Complete.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal class TrackedItem<TValue>
    {
        private readonly TValue _value;

        public readonly int Id;

        public readonly DateTime CreatedAt;

        public bool IsCompleted;

        /// <summary>
        /// Stays null until Complete runs; both completion fields are public, so they can also be
        /// set without it.
        /// </summary>
        public DateTime? CompletedAt;

        public TrackedItem(int id, TValue value)
        {
            _value = value;
            Id = id;
            // DateTime.Now is local time, not UTC.
            CreatedAt = DateTime.Now;
        }

        public TValue Value
        {
            get { return _value; }
        }

        public void Complete()
        {
            IsCompleted = true;
            CompletedAt = DateTime.Now;
        }
    }
}

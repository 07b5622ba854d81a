/*
 * Draws numbers from one shared System.Random under a lock. It also picks random elements and
 * returns shuffled copies of sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priravio.Common.Random
{
    public static class RandomExtension
    {
        /// <summary>
        /// System.Random instances are not built for concurrent use, so every draw locks this
        /// shared instance.
        /// </summary>
        private static readonly System.Random Source = new System.Random();

        public static int Next(int minValue, int maxValue)
        {
            lock (Source)
            {
                return Source.Next(minValue, maxValue);
            }
        }

        public static int Next(int maxValue)
        {
            lock (Source)
            {
                return Source.Next(maxValue);
            }
        }

        public static int Next()
        {
            lock (Source)
            {
                return Source.Next();
            }
        }

        public static T Random<T>(params T[] objs)
        {

            objs.NotNull("objs");
            // The upper bound is exclusive, so the index runs from 0 to Length - 1; for an empty
            // array Next(0, 0) returns 0 and the indexing throws.
            return objs[RandomExtension.Next(0, objs.Length)];
        }

        public static T Random<T>(IList<T> list)
        {

            list.NotNull("list");
            return list[RandomExtension.Next(0, list.Count)];
        }

        public static List<T> RandomList<T>(IEnumerable<T> items)
        {

            items.NotNull("items");

            // Works on a copy, so the input is enumerated once and never modified.
            var array = new List<T>(items);
            var result = new List<T>();

            while (array.Any())
            {

                // Each pass moves one random remaining item into the result, so every item appears
                // exactly once; for example, [a,b,c] with draws 1, 0, 0 yields [b,a,c].
                var index = RandomExtension.Next(0, array.Count);
                result.Add(array[index]);
                array.RemoveAt(index);

            }

            return result;
        }

    }
}

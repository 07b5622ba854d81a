/*
 * Holds a count and a DateTime as mutable properties over backing fields, with no validation or
 * other logic.
 */
using System;

namespace VeltaZa.FileSystem
{
    internal class gh_eval_os
    {
        private int count;

        private DateTime time;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
    }
}

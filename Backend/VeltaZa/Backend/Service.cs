/*
 * Holds the data for one task: the record fixes its creation time, options and identity when
 * built, and keeps the start time, finish time, last exception and a running flag open for later
 * updates.
 */
using System;

namespace VeltaZa.Backend
{
    /// <summary>
    /// 任务的运行记录
    /// </summary>
    internal class TaskRecord
    {
        /// <summary>
        /// volatile, so a change made on one thread is seen by reads on other threads without a
        /// lock.
        /// </summary>
        internal volatile bool IsRunning;

        /// <summary>
        /// StartedAt and FinishedAt stay DateTime.MinValue and Error stays null until they are set.
        /// </summary>
        public TaskRecord(DateTime createdAt, TaskOptions options, TaskIdentity identity)
        {
            CreatedAt = createdAt;
            Options = options;
            Identity = identity;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedAt { get; }

        /// <summary>
        /// 任务选项
        /// </summary>
        public TaskOptions Options { get; }

        /// <summary>
        /// 任务标识
        /// </summary>
        public TaskIdentity Identity { get; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartedAt { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime FinishedAt { get; set; }

        /// <summary>
        /// 最近一次的异常
        /// </summary>
        public Exception Error { get; set; }
    }

    /// <summary>
    /// 任务选项
    /// </summary>
    internal class TaskOptions
    {
        public bool Flag1;
        public bool Flag2;
        public bool Flag3;
        public bool Flag4;
        public bool Flag5;

        /// <summary>
        /// All five flags start as false.
        /// </summary>
        public TaskOptions()
        {
        }
    }

    /// <summary>
    /// 任务标识
    /// </summary>
    internal class TaskIdentity
    {
        public TaskIdentity(string name)
        {
            Name = name;
        }

        public TaskIdentity(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// With a null or empty description only the name is returned; otherwise a single space
        /// joins them, e.g. "Sync" and "nightly" give "Sync nightly".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Description))
            {
                return Name;
            }
            return Name + " " + Description;
        }
    }
}

/*
 * Wraps an EvaluateResult for reading and groups named evaluation entries. EvaluateResultInfo
 * copies the struct once and exposes its counters, sequence id and path directly. Its three
 * timestamps are converted from raw file-time values in the embedded output on first access and
 * cached in nullable fields. EvaluateEntry holds an id, sequence id, category and fixed name, and
 * creates its pair list only when ItemList is first read.
 */
namespace VeltaZa.rpc.my_project
{
    internal sealed class EvaluateResultInfo
    {
        private EvaluateResult result;
        private DateTime? fileCreateTime;
        private DateTime? executeTime;
        private DateTime? apiExecuteTime;

        public EvaluateResultInfo(EvaluateResult entity)
        {
            // The struct is copied, so later changes to the caller's value are not seen.
            result = entity;
        }

        public uint EvaluateConsumeTime
        {
            get
            {
                return result.EvaluateConsumeTime;
            }
        }

        public uint EvaluteRecordCount
        {
            get
            {
                return result.EvaluteRecordCount;
            }
        }

        public string ExecutePath
        {
            get
            {
                return result.GetExecutePath();
            }
        }

        public ulong ExecuteSequenceId
        {
            get
            {
                return result.ExecuteSequenceId;
            }
        }

        public DateTime ExecuteTime
        {
            get
            {
                if (executeTime == null)
                {
                    // The ulong is cast to long and read as 100-nanosecond ticks from the
                    // file-time epoch, so 10,000,000 is one second past it. Values above
                    // long.MaxValue turn negative, and FromFileTimeUtc throws.
                    executeTime = DateTime.FromFileTimeUtc((long)result.ExecuteResult.ExecuteTime);
                }

                return executeTime.Value;
            }
        }

        public DateTime FileCreateTime
        {
            get
            {
                if (fileCreateTime == null)
                {
                    fileCreateTime = DateTime.FromFileTimeUtc((long)result.ExecuteResult.FileCreateTime);
                }

                return fileCreateTime.Value;
            }
        }

        public DateTime ApiExecuteTime
        {
            get
            {
                if (apiExecuteTime == null)
                {
                    apiExecuteTime = DateTime.FromFileTimeUtc((long)result.ExecuteResult.ApiExecuteTime);
                }

                return apiExecuteTime.Value;
            }
        }
    }

    internal sealed class EvaluateEntry
    {
        /// <summary>
        /// The constructor does not set it, so it stays 0 until assigned.
        /// </summary>
        public ulong Id;
        public ulong SequenceId;
        public EvaluateCategory Category;
        public readonly string Name;
        public List<UInt64Pair> Items;

        public EvaluateEntry(string name, EvaluateCategory category, ulong sequenceId)
        {
            Name = name;
            Category = category;
            SequenceId = sequenceId;
        }

        public List<UInt64Pair> ItemList
        {
            get
            {
                // Created with capacity 5 on first read; until then Items is null.
                if (Items == null)
                {
                    Items = new List<UInt64Pair>(5);
                }

                return Items;
            }
        }
    }
}

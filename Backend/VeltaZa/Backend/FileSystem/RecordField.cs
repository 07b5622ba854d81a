/*
 * Pairs an index field name with the mode used to analyze its text. Both are set once by the
 * internal constructor and are readonly after that.
 */
using Lucene.Net.Documents;
using Lucene.Net.Index;
using System;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 索引字段.
    /// </summary>
    internal class RecordField
    {
        /// <summary>
        /// NonSerialized makes serializers that honour the attribute skip both values.
        /// </summary>
        [NonSerialized] private readonly string m_name;
        [NonSerialized] private readonly FieldIndexMode fieldIndexMode;

        internal RecordField(string name, FieldIndexMode fieldIndexMode)
        {
            this.m_name = name;
            this.fieldIndexMode = fieldIndexMode;
        }
    }
}

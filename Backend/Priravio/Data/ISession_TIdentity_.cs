/*
 * Declares a batch size that implementers expose for reading and writing.
 */
#nullable enable

namespace Priravio.Data
{
    interface IHasBatchSize
    {
        int BatchSize { get; set; }
    }
}

/*
 * Persisted state record that holds an optional current batch number.
 */
using Priravio.Data;

internal class BatchNumberState : StateRecordBase
{
	public int? CurrentBatchNumber { get; set; }
}

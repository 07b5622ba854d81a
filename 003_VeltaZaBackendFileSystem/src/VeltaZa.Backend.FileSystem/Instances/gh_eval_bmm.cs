using Priravio.Data;

internal class gh_eval_ats : gh_eval_avk
{
	public int? CurrentBatchNumber { get; set; }
}

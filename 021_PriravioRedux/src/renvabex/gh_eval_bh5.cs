/// <summary>
/// A state update dispatched as an action: its payload and how it is applied.
/// </summary>
internal interface gh_eval_bh5
{
    object eval_qc();

    gh_eval_bhv eval_qd();
}

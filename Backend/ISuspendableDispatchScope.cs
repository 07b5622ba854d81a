/// <summary>
/// Suspends (<c>eval_e</c>) and resumes (<c>a</c>) a dispatch scope while another dispatcher dispatches.
/// </summary>
internal interface ISuspendableDispatchScope
{
    void Suspend();

    void a();
}

internal class gh_eval_bh4
{
    public static gh_eval_bgw eval_a;

    static gh_eval_bh4()
    {
        eval_a = new gh_eval_bgw(typeof(gh_eval_bia));
    }
}

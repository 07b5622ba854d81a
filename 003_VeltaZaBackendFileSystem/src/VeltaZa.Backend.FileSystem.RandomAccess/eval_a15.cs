internal partial struct gh_eval_a15
{
    public int eval_a;

    public readonly int eval_b;

    public unsafe readonly gh_eval_p4* eval_c;

    public unsafe readonly gh_eval_p4* eval_d;

    public unsafe gh_eval_a15(int A_0, gh_eval_p4* A_1, int A_2)
    {
        eval_a = A_2;
        eval_b = A_0;
        eval_c = A_1;
        eval_d = null;
    }

    public unsafe gh_eval_a15(int A_0, gh_eval_p4* A_1, scoped in gh_eval_a15 A_2)
    {
        eval_b = A_0;
        eval_c = A_1;
        eval_d = A_2.eval_c;
        eval_a = A_2.eval_a;
    }
}

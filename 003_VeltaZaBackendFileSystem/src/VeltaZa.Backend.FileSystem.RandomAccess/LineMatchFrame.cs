internal partial struct LineMatchFrame
{
    public int eval_a;

    public readonly int eval_b;

    public unsafe readonly LineMatch* eval_c;

    public unsafe readonly LineMatch* eval_d;

    public unsafe LineMatchFrame(int A_0, LineMatch* A_1, int A_2)
    {
        eval_a = A_2;
        eval_b = A_0;
        eval_c = A_1;
        eval_d = null;
    }

    public unsafe LineMatchFrame(int A_0, LineMatch* A_1, scoped in LineMatchFrame A_2)
    {
        eval_b = A_0;
        eval_c = A_1;
        eval_d = A_2.eval_c;
        eval_a = A_2.eval_a;
    }
}

namespace VeltaZa.Ddd.BasicLibrary.Vmd.Eval
{
    /// <summary>
    /// 并行度矩阵中的一个素材。
    /// </summary>
    internal class gh_eval_gf
    {
    }
}

using System;

namespace VeltaZa.Ddd.BasicLibrary
{
    /// <summary>
    /// 一次可撤销的修改：修改后的结果与撤销它的操作。
    /// </summary>
    internal class gh_eval_v9<T>
    {
        private readonly T result;
        private readonly Func<T> undo;

        public gh_eval_v9(T result, Func<T> undo)
        {
            this.result = result;
            this.undo = undo;
        }
    }
}

using System;

namespace VeltaZa.Ddd.BasicLibrary
{
    /// <summary>
    /// 一次可撤销的修改：修改后的结果与撤销它的操作。
    /// </summary>
    internal class UndoableChange<T>
    {
        private readonly T result;
        private readonly Func<T> undo;

        public UndoableChange(T result, Func<T> undo)
        {
            this.result = result;
            this.undo = undo;
        }
    }
}

/*
 * Wraps a SizeCounter and reports its size changes. Add passes counts to the counter; when the
 * counter returns a change whose kind is not None, OnChanged flushes the counter and then notifies
 * the constructor callback and the Changed event, in that order. ForceFlush builds a Flushed
 * change from the current size and sends it through the same path. After Dispose, Add and TryAdd
 * throw, while CurrentSize, Flush, IsEmpty and ForceFlush keep working on the counter.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend
{
    /// <summary>
    /// 容量监视器。
    /// </summary>
    [DebuggerDisplay("CurrentSize={CurrentSize}")]
    internal sealed class SizeMonitor : IDisposable
    {
        private Action<SizeChange> _callback;
        private SizeCounter _counter;
        /// <summary>
        /// Set only by Dispose and checked only by Add, so TryAdd also throws once disposed.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="counter">计数器.</param>
        /// <param name="callback">变化回调.</param>
        public SizeMonitor(SizeCounter counter, Action<SizeChange> callback = null)
        {
            _counter = counter;
            _callback = callback;
        }

        /// <summary>
        /// 变化事件。
        /// </summary>
        public event Action<SizeChange> Changed;

        /// <summary>
        /// 当前大小。
        /// </summary>
        public int CurrentSize
        {
            get
            {
                return _counter.CurrentSize;
            }
        }

        /// <summary>
        /// 刷新。
        /// </summary>
        public void Flush()
        {
            _counter.Flush();
        }

        /// <summary>
        /// 是否为空。
        /// </summary>
        public bool IsEmpty()
        {
            return _counter.CurrentSize == 0;
        }

        /// <summary>
        /// 强制刷新并通知。
        /// </summary>
        public void ForceFlush()
        {
            // The size is read here, before OnChanged calls the counter's Flush.
            var change = new SizeChange(_counter.CurrentSize, SizeChangeKind.Flushed);
            OnChanged(in change);
        }

        private void OnChanged(in SizeChange change)
        {
            _counter.Flush();
            _callback?.Invoke(change);
            Changed?.Invoke(change);
        }

        /// <summary>
        /// 尝试增加。
        /// </summary>
        /// <param name="count">数量.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool TryAdd(int count = 1)
        {
            var change = Add(count);
            // Returns true only when the counter reported a change; a None result gives false.
            return change.Kind != SizeChangeKind.None;
        }

        /// <summary>
        /// 增加。
        /// </summary>
        /// <param name="count">数量.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SizeChange Add(int count = 1)
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().FullName);
            var change = _counter.Add(count);
            // A None change skips OnChanged, so the counter is not flushed and no listener hears
            // about it.
            if (change.Kind != SizeChangeKind.None)
                OnChanged(in change);
            return change;
        }

        /// <summary>
        /// 释放。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing)
            {
                // With both listener references dropped, a later ForceFlush only flushes the
                // counter and notifies no one.
                Changed = null;
                _callback = null;
                _isDisposed = true;
            }
        }
    }
}

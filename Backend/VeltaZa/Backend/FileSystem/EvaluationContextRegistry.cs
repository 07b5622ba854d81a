/*
 * Hands out new NtfsEntryStore instances and keeps each one in a concurrent bag, so disposing the
 * registry disposes every store it created; once disposed, CreateContext throws instead of
 * creating more.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 评估上下文集合，释放时一并释放已创建的全部上下文
/// </summary>
internal sealed class EvaluationContextRegistry : IDisposable
{
    private readonly ConcurrentBag<NtfsEntryStore> _contexts = new();
    /// <summary>
    /// Set only by Dispose(true), after all stores have been disposed; CreateContext checks it.
    /// </summary>
    private bool _disposed = false;
    
    /// <summary>
    /// 获取评估上下文
    /// </summary>
    /// <returns>评估上下文</returns>
    public NtfsEntryStore CreateContext()
    {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
        
        var context = new NtfsEntryStore();
        // The store is added before it is returned, so the registry's Dispose covers it.
        _contexts.Add(context);
        return context;
    }
    
    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }
    
    private void Dispose(bool disposing)
    {
        // The flag turns a second Dispose call into a no-op, so no store is disposed twice.
        if (!_disposed)
        {
            if (disposing)
            {
                using var enumerator = _contexts.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var context = enumerator.Current;
                    context.Dispose();
                }
                
                _disposed = true;
            }
        }
    }
}

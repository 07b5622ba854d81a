/*
 * Wraps a Lucene IndexWriter taken from an index-directory holder and exposes delete, add, update
 * and add-indexes calls that run on the writer and then report an operation count to a retry
 * strategy. Named jobs go to the holder's eval_i with a gh_eval_pc context that sets throwing,
 * suspension, closing and force-merge behaviour. The retry strategy calls back into OnRetry, which
 * may queue a "Throttle" job, filtered by an exception set that callers can swap for a scope.
 * Dispose releases the retry strategy, analyzer and writer and then sets the flag that
 * ThrowIfDisposed checks.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Priravio.Data;
using VeltaZa.FileSystem;
using VeltaZa.QueryLanguage.QueryObject;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Startup.Services;

/// <summary>
/// 表示健壮的、自动管理的索引写入器。
/// 通过重试策略提交写入操作。
/// </summary>
internal class gh_eval_pg : IDisposable
{
   /// <summary>
   /// Holder that supplies the writer and commit interval and runs every named job through eval_i.
   /// </summary>
   readonly gh_eval_pa _in;
   /// <summary>
   /// 活动的索引写入器。
   /// </summary>
   IndexWriter _writer;
   /// <summary>
   /// 索引文本分析器。
   /// </summary>
   Analyzer _analyzer;
   /// <summary>
   /// 活动的索引写入器。
   /// </summary>
   public IndexWriter IndexWriter => this._writer;
   /// <summary>
   /// 重试策略。
   /// </summary>
   readonly gh_eval_nz _retryStrategy;
   /// <summary>
   /// 已捕获的关联异常类型集合（为空则表示无限制）。
   /// </summary>
   gh_eval_nw? _exceptions;
   /// <summary>
   /// 对象是否已释放。
   /// </summary>
   bool _disposed;


   public gh_eval_pg(gh_eval_pa indexDirectoryHolder, Analyzer analyzer, gh_eval_bhz<gh_eval_ow> backendSetting)
   {
      // The holder, the analyzer and the holder's Writer must all be non-null, or construction
      // fails before any retry strategy exists.
      this._in = indexDirectoryHolder ?? throw new ArgumentNullException(nameof(indexDirectoryHolder));
      this._analyzer = analyzer ?? throw new ArgumentNullException(nameof(analyzer));
      this._writer = indexDirectoryHolder.Writer ?? throw new ArgumentNullException("Writer");
      // 从配置计算最大重试次数。
      gh_eval_oy cfg = backendSetting.Value?.Current ?? gh_eval_oy.eval_a;
      int maxRetries = GetMaxRetries(cfg);
      // The retry limit and a 60-second span configure the strategy, and OnRetry is registered as
      // its callback.
      this._retryStrategy = new gh_eval_nz(new gh_eval_nt(
         new gh_eval_nu(maxRetries, TimeSpan.FromSeconds(60))), OnRetry);
   }
   /// <summary>
   /// Builds a base value from gh_eval_bek.eval_a(0.5f) and scales it by mode. For example, a
   /// result of 0.5 gives 50,000, so High yields 100,000 and Lowest 10,000. A result of zero or
   /// less gives 10,000, so Normal yields 8,000. Auto, Normal and unknown modes share the 0.8
   /// multiplier, and the int cast truncates.
   /// </summary>
   int GetMaxRetries(gh_eval_oy settings)
   {
      float timeoutMinutes = 0;
      var performanceMode = settings.Mode;
      // 1. 基础映射：系数无效时取 10,000，否则放大 10 万倍
      float factor = gh_eval_bek.eval_a(0.5f);
      float baseValue = factor <= 0f ? 10000f : 100000f * factor;

      // 2. 以基础值作为拉伸基数
      timeoutMinutes = baseValue;

      // 3. 性能模式再次拉伸 (用户允许的最大容忍度)
      return performanceMode switch
      {
         FileSystem.PerformanceMode.Auto => (int)(timeoutMinutes * 0.8f),
         FileSystem.PerformanceMode.Lowest => (int)(timeoutMinutes * 0.2f),
         FileSystem.PerformanceMode.Low => (int)(timeoutMinutes * 0.4f),
         FileSystem.PerformanceMode.BelowNormal => (int)(timeoutMinutes * 0.6f),
         FileSystem.PerformanceMode.Normal => (int)(timeoutMinutes * 0.8f),
         FileSystem.PerformanceMode.AboveNormal => (int)(timeoutMinutes * 1.0f),
         FileSystem.PerformanceMode.High => (int)(timeoutMinutes * 2.0f),
         FileSystem.PerformanceMode.Full => (int)(timeoutMinutes * 4.0f),
         _ => (int)(timeoutMinutes * 0.8f)
      };
   }

   /// <summary>
   /// 释放资源。
   /// </summary>
   public void Dispose()
   {
      this.Dispose(true);
   }

   /// <summary>
   /// 释放资源。
   /// </summary>
   /// <param name="disposing"></param>
   protected virtual void Dispose(bool disposing)
   {
      // Repeated calls return here, so resources are released at most once per completed dispose.
      if (this._disposed)
      {
         return;
      }

      if (Volatile.Read(ref this._disposed))
      {
         return;
      }

      // With disposing false nothing is released and the flag stays unset.
      if (!disposing)
      {
         return;
      }

      // Release order is retry strategy, then analyzer, then writer. Both field references are
      // nulled afterwards.
      this._retryStrategy?.Dispose();
      this._analyzer?.Dispose();
      this._analyzer = null!;
      this._writer?.Dispose();

      // 清理引用，协助 GC。
      this._writer = null!;

      // The flag is set only after release, so ThrowIfDisposed keeps passing until teardown
      // finishes.
      Volatile.Write(ref this._disposed, true);
   }
   /// <summary>
   /// 触发重试事件时的日志回调。
   /// </summary>
   /// <param name="args"></param>
   void OnRetry(gh_eval_nx args)
   {
      // Reads the filter into a local once, so the null test and the HasFlag test see the same
      // value even if a scope swaps it meanwhile.
      gh_eval_nw? exceptions = this._exceptions;
      // No filter means every retry is reported. Otherwise only retries whose eval_c() value is in
      // the set are reported.
      if (!exceptions.HasValue || exceptions.Value.HasFlag(args.eval_c()))
      {
         // Queues a "Throttle" job with closeAfter and allowSuspend true. The task is not awaited,
         // so OnRetry returns before the job ends.
         eval_d(new gh_eval_pd("Throttle", $"{args.eval_c()}"), true, true);
      }
   }


   /// <summary>
   /// 检查写入器是否已释放。
   /// </summary>
   public void i()
   {
      this.ThrowIfDisposed();
   }
   /// <summary>
   /// Installs a retry filter and returns a handle that restores the previous one. With null, then
   /// A, then B, disposing B's handle brings back A.
   /// </summary>
   public IDisposable eval_d(gh_eval_nw exceptions)
   {
      this.ThrowIfDisposed();
      gh_eval_nw? old = this._exceptions;
      this._exceptions = exceptions;
      return new gh_eval_wa(() => this._exceptions = old);
   }
   /// <summary>
   /// 异步执行写入器操作。
   /// </summary>
   /// <param name="job">写入器操作.</param>
   /// <param name="closeAfter">操作完成后关闭索引.</param>
   /// <param name="allowSuspend">允许异常挂起.</param>
   public async Task eval_d(gh_eval_pd job, bool closeAfter = false,
      bool allowSuspend = false)
   {
      // Leaves IsThrowException at its default, unlike the other job overloads.
      await this.Execute(job, new gh_eval_pc()
      {
         ExceptionsAllowSuspend = allowSuspend,
         ExistingIndexCreation = true,
         CloseAfter = closeAfter
      });
   }

   /// <summary>
   /// 提交间隔。
   /// </summary>
   public int CommitInterval => this._in.CommitInterval;

   /// <summary>
   /// 合并索引，回收被删除文档的磁盘空间。
   /// </summary>
   /// <exception cref="ObjectDisposedException"></exception>
   public async Task eval_e(gh_eval_pd operationName)
   {
      // eval_e is the only method that moves _commandCount. The finally block lowers it even when
      // the job throws, so CommandCount reflects force-merge jobs still running.
      this.ThrowIfDisposed();
      Interlocked.Increment(ref _commandCount);
      try
      {
         await this.Execute(operationName, new gh_eval_pc
         {
            IsThrowException = true,
            ExceptionsAllowSuspend = true,
            ExistingIndexCreation = true,
            CloseAfter = true,
            ForceMerge = true,
         });
      }
      finally
      {
         Interlocked.Decrement(ref _commandCount);
      }
   }
   /// <summary>
   /// 指令（使用默认参数）
   /// </summary>
   /// <param name="job"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   public async Task eval_d(gh_eval_pd job)
   {
      this.ThrowIfDisposed();
      // Same context as eval_e but without force merge and without command counting.
      await this.Execute(job, new gh_eval_pc()
      {
         IsThrowException = true,
         ExceptionsAllowSuspend = true,
         ExistingIndexCreation = true,
         CloseAfter = true,
         ForceMerge = false,
      });
   }

   /// <summary>
   /// 指令计数
   /// </summary>
   public int CommandCount => this._commandCount;
   int _commandCount;

   #region 搜索、增加、删除、覆盖、添加目录方法包装.


   /// <summary>
   /// <inheritdoc cref="IndexWriter.DeleteDocuments(Query)"/><br/><br/>
   /// 删除
   /// </summary>
   /// <param name="query"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   public bool eval_d(Query query)
   {
      this.ThrowIfDisposed();
      // Counts a query delete as one operation, however many documents it removes.
      this._writer.DeleteDocuments(query); return this.Commit();
   }


   /// <summary>
   /// <inheritdoc cref="IndexWriter.DeleteDocuments(Term)"/><br/><br/>
   /// 删除
   /// </summary>
   /// <param name="term"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   public bool eval_d(Term term)
   {
      this.ThrowIfDisposed();
      this._writer.DeleteDocuments(term); return this.Commit();
   }


   /// <summary>
   /// <inheritdoc cref="IndexWriter.DeleteDocuments(Term[])"/><br/><br/>
   /// 删除
   /// </summary>
   /// <param name="terms"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   public bool eval_d(Term[] terms)
   {
      this.ThrowIfDisposed();
      // Counts one operation per term. An empty array gives 0, which Commit counts as 1.
      this._writer.DeleteDocuments(terms); return this.Commit(terms.Length);
   }


   /// <summary>
   ///<inheritdoc cref="IndexWriter.DeleteAll"/><br/><br/>
   /// 删除
   /// </summary>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   public bool eval_f()
   {
      this.ThrowIfDisposed();
      this._writer.DeleteAll();
      return this.Commit();
   }


   /// <summary>
   /// 委托到重试策略
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   bool Commit() => _retryStrategy.d(1);

   /// <summary>
   /// 委托到重试策略
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   bool Commit(int count)
   {
      // -1 skips the strategy and returns false, 0 is reported as 1, and any other value passes
      // through unchanged, so 5 becomes d(5).
      if (count == -1)
      {
         return false;
      }
      return this._retryStrategy.d(count == 0 ? 1 : count);
   }


   /// <summary>
   /// <inheritdoc cref="IndexWriter.AddDocument(IIndexableField)"/>
   /// 添加
   /// </summary>
   /// <param name="doc"></param>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public bool eval_d(gh_eval_k8 doc)
   {
      return this.eval_d(doc, this._analyzer);
   }
   /// <summary>
   /// <inheritdoc cref="IndexWriter.AddDocument(IIndexableField, Analyzer)"/>
   /// 添加
   /// </summary>
   /// <param name="doc"></param>
   /// <param name="analyzer"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public bool eval_d(gh_eval_k8 doc, Analyzer analyzer)
   {
      // doc.eval_a is handed to the writer and doc.eval_b becomes the count, so a document
      // carrying -1 is added without being reported.
      this.ThrowIfDisposed(); this._writer.AddDocument(doc.eval_a, analyzer);
      return this.Commit(doc.eval_b);
   }



   /// <summary>
   /// <inheritdoc cref="IndexWriter.UpdateDocument(Term, IIndexableField)"/>
   /// 替换
   /// </summary>
   /// <param name="term"></param>
   /// <param name="doc"></param>
   /// <returns></returns>
   /// <exception cref="ObjectDisposedException"></exception>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public bool eval_d(Term term, gh_eval_k8 doc, Analyzer analyzer)
   {
      // Lucene's UpdateDocument deletes documents matching the term and then adds the new one. The
      // count again comes from doc.eval_b.
      this.ThrowIfDisposed(); this._writer.UpdateDocument(term, doc.eval_a, analyzer);
      return this.Commit(doc.eval_b);
   }



   /// <summary>
   /// <inheritdoc cref="IndexWriter.AddIndexes(Directory)"/>
   /// 添加目录
   /// </summary>
   /// <param name="dir"></param> 
   /// <param name="count">
   /// <para> 指定操作数.</para>
   /// <para> -1: 不提交, 0: 按 1 计数提交, 大于0: 按实际计数提交.</para>
   /// </param>
   /// <returns></returns>
   public bool eval_d(Directory dir, int count)
   {
      // Wraps the single directory in an array for AddIndexes. The caller's count follows the
      // -1/0/positive rule in Commit(int).
      this._writer.AddIndexes(new Directory[] { dir });
      return this.Commit(count);
   }

   /// <summary>
   /// <inheritdoc cref="IndexWriter.AddIndexes(Directory)"/>
   /// 添加目录
   /// </summary>
   /// <param name="dirs"></param> 
   /// <param name="count">
   /// <para> 指定操作数.</para>
   /// <para> -1: 不提交, 0: 按 1 计数提交, 大于0: 按实际计数提交.</para>
   /// </param>
   /// <returns></returns>
   public bool eval_d(Directory[] dirs, int count)
   {
      this._writer.AddIndexes(dirs);
      return this.Commit(count);
   }
   #endregion

   #region IDisposable


   /// <summary>
   /// Plain read of the flag, which is set only at the end of Dispose(true).
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   void ThrowIfDisposed()
   {
      if (this._disposed)
      {
         throw new ObjectDisposedException(GetType().FullName);
      }
   }


   /// <summary>
   /// 交由索引目录持有者执行写入器操作。
   /// </summary>
   Task Execute(gh_eval_pd operationName, gh_eval_pc context)
   {
      // Every named job runs through the holder, which receives the context flags unchanged.
      return this._in.eval_i(operationName, context);
   }

   #endregion
}

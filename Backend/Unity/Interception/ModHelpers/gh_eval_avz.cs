/*
 * Runs an external program and extracts text through async state machines that suspend at each
 * await and resume from a stored state number. The process runner builds a hidden, shell-less
 * start request with redirected output and appends the arguments. It then starts the run and races
 * it against a time limit derived from eval_c, returning null when the limit wins and a gh_eval_zt
 * built from 0 and the start info when starting reports an error. The text extractor first tries
 * the reader path the log calls IFilter when owner.eval_na approves the item, then falls back to a
 * delegate run on the thread pool under the ame limit and post-processed by eval_b. The runner and
 * the extractor each park their awaiter in a field while suspended, clear it on resume, and set
 * state -2 once they complete or fault.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Polly;
using SharpCompress.Common;
using SharpCompress.Readers;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Common;
using VeltaZa.ContentExtract;
using File = System.IO.File;

namespace Unity.Interception.ModHelpers;

internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    private partial struct em : IAsyncStateMachine
    {
        /// <summary>
        /// Forwards to the builder, which needs the boxed copy of this struct to resume it after an
        /// await.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            eval_b.SetStateMachine(stateMachine);
        }
    }

    [CompilerGenerated]
    [StructLayout(LayoutKind.Auto)]
    private struct en : IAsyncStateMachine
    {
        /// <summary>
        /// State: -1 on first entry or while running, 0 while suspended on the timeout race, 1
        /// while suspended on the run task, -2 once finished.
        /// </summary>
        public int eval_a;

        public AsyncTaskMethodBuilder<gh_eval_zt> eval_b;

        /// <summary>
        /// Turned into the run's time limit by eval_b on the first pass only.
        /// </summary>
        public long eval_c;

        public string d;

        public string eval_e;

        /// <summary>
        /// Appended to the start request's ArgumentList through gh_eval_abm.eval_a before the run
        /// task is obtained.
        /// </summary>
        public string[] eval_f;

        /// <summary>
        /// Held in a field so it survives suspension; the finally block below decides when it is
        /// disposed.
        /// </summary>
        private gh_eval_zu process;

        private Task<gh_eval_zt> runTask;

        private TaskAwaiter<bool> timeoutAwaiter;

        private TaskAwaiter<gh_eval_zt> resultAwaiter;

        [NonSerialized]
        internal string eval_k;

        void IAsyncStateMachine.MoveNext()
        {
            int num = eval_a;
            gh_eval_zt result = null;
            try
            {
                TimeSpan timeSpan = default(TimeSpan);
                // Only a fresh entry (state neither 0 nor 1) creates the process; a resume skips
                // this, leaving timeSpan at default, which is harmless because it is read only
                // before the first suspension.
                if ((uint)num > 1u)
                {
                    timeSpan = gh_eval_avz.eval_b(eval_c);
                    gh_eval_zu startedProcess = new gh_eval_zu(new ProcessStartInfo
                    {
                        FileName = d,
                        WorkingDirectory = eval_e,
                        StandardOutputEncoding = Encoding.UTF8,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }, true, true);
                    startedProcess.eval_j(true);
                    // The same timeSpan given to the process is raced against its run task further
                    // down.
                    startedProcess.eval_j(timeSpan);
                    process = startedProcess;
                }

                try
                {
                    TaskAwaiter<bool> awaiter = default(TaskAwaiter<bool>);
                    TaskAwaiter<gh_eval_zt> awaiter2 = default(TaskAwaiter<gh_eval_zt>);
                    bool finished = false;
                    if (num == 1)
                    {
                        awaiter2 = resultAwaiter;
                        resultAwaiter = default(TaskAwaiter<gh_eval_zt>);
                        num = (eval_a = -1);
                    }
                    else
                    {
                        if (num == 0)
                        {
                            awaiter = timeoutAwaiter;
                            timeoutAwaiter = default(TaskAwaiter<bool>);
                            num = (eval_a = -1);
                        }
                        else
                        {
                            // Arguments are added before eval_r is called, so they are in place
                            // for the run task it returns.
                            gh_eval_abm.eval_a(process.eval_t().ArgumentList, eval_f);
                            runTask = process.eval_r();
                            gh_eval_zs startInfo = process.eval_m();
                            // A non-empty error from the start info ends the method at once: the
                            // process is disposed and the result wraps 0 with that start info, and
                            // no timeout race happens.
                            string startError = startInfo is null ? null : startInfo.eval_fn();
                            if (!string.IsNullOrEmpty(startError))
                            {
                                process.Dispose();
                                result = new gh_eval_zt(0, startInfo);
                                finished = true;
                            }
                            else
                            {
                                // Races the run task against timeSpan; if the race is still
                                // pending, state 0 and the awaiter are saved and the method
                                // returns, to re-enter at the state 0 branch above.
                                awaiter = gh_eval_wr.eval_a((Task)runTask, timeSpan).GetAwaiter();
                                if (!awaiter.IsCompleted)
                                {
                                    num = (eval_a = 0);
                                    timeoutAwaiter = awaiter;
                                    eval_b.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                    return;
                                }
                            }
                        }

                        if (!finished)
                        {
                            // True is treated as the time limit passing first: the process is
                            // disposed and the result is null; false means the run task's own
                            // result is read.
                            if (awaiter.GetResult())
                            {
                                process.Dispose();
                                result = null;
                                finished = true;
                            }
                            else
                            {
                                // The run task may still be pending here, so the machine can
                                // suspend a second time in state 1.
                                awaiter2 = runTask.GetAwaiter();
                                if (!awaiter2.IsCompleted)
                                {
                                    num = (eval_a = 1);
                                    resultAwaiter = awaiter2;
                                    eval_b.AwaitUnsafeOnCompleted(ref awaiter2, ref this);
                                    return;
                                }
                            }
                        }
                    }

                    if (!finished)
                    {
                        result = awaiter2.GetResult();
                    }
                }
                finally
                {
                    // num is negative on every exit except a suspension (state 0 or 1), so the
                    // process is disposed once the method finishes or throws but stays alive
                    // across awaits.
                    if (num < 0 && process != null)
                    {
                        process.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                // A fault sets state -2 and releases the process and run task references before
                // faulting the returned task.
                eval_a = -2;
                process = null;
                runTask = null;
                eval_b.SetException(exception);
                return;
            }

            eval_a = -2;
            process = null;
            runTask = null;
            eval_b.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            eval_b.SetStateMachine(stateMachine);
        }
    }

    [CompilerGenerated]
    [StructLayout(LayoutKind.Auto)]
    private struct eo : IAsyncStateMachine
    {
        /// <summary>
        /// State: 0 awaiting the reader, 1 awaiting its ReadToEndAsync, 2 awaiting the fallback
        /// timeout race, 3 awaiting eval_b post-processing, -1 running, -2 finished.
        /// </summary>
        public int eval_a;

        public AsyncTaskMethodBuilder<TextReader> eval_b;

        /// <summary>
        /// Copied into the closure on the first pass with eval_d; later steps read only the
        /// closure.
        /// </summary>
        public Func<gh_eval_av9, string> c;

        public gh_eval_av9 eval_d;

        public gh_eval_avz eval_e;

        /// <summary>
        /// Used only through eval_h, as the Path value in warning messages.
        /// </summary>
        public string f;

        private eh closure;

        private TaskAwaiter<TextReader> readerAwaiter;

        private TaskAwaiter<string> textAwaiter;

        /// <summary>
        /// Kept so its Result can be read after the timeout race resolves.
        /// </summary>
        private Task<string> extractTask;

        private TaskAwaiter<bool> timeoutAwaiter;

        [NonSerialized]
        internal string eval_l;

        void IAsyncStateMachine.MoveNext()
        {
            int num = eval_a;
            gh_eval_avz owner = eval_e;
            TextReader result = null;
            try
            {
                bool useFilter;
                // Chooses the path on entry: states 0 and 1 resume the reader path, 2 and 3 the
                // fallback. For example num = 3 gives (uint)(3 - 2) = 1, which is at most 1, so
                // the fallback runs; num = -1 casts to a huge unsigned value in both tests, so a
                // fresh start builds the closure and asks owner.eval_na.
                if ((uint)num <= 1u)
                {
                    useFilter = true;
                }
                else if ((uint)(num - 2) <= 1u)
                {
                    useFilter = false;
                }
                else
                {
                    closure = new eh();
                    closure.a = c;
                    closure.eval_b = eval_d;
                    useFilter = owner.eval_na(gh_eval_avz.eval_e(closure.eval_b.eval_d));
                }

                bool finished = false;
                if (useFilter)
                {
                    try
                    {
                        TaskAwaiter<string> awaiter2 = default(TaskAwaiter<string>);
                        bool hasReader = true;
                        if (num == 1)
                        {
                            awaiter2 = textAwaiter;
                            textAwaiter = default(TaskAwaiter<string>);
                            // Resetting to -1 on resume means that if this path ends without a
                            // result, the fallback below finds no saved state and starts fresh.
                            num = (eval_a = -1);
                        }
                        else
                        {
                            TaskAwaiter<TextReader> awaiter;
                            if (num == 0)
                            {
                                awaiter = readerAwaiter;
                                readerAwaiter = default(TaskAwaiter<TextReader>);
                                num = (eval_a = -1);
                            }
                            else
                            {
                                // eval_e of the same item is computed again here rather than kept
                                // from the eval_na check.
                                awaiter = gh_eval_avz.eval_d(gh_eval_avz.eval_e(closure.eval_b.eval_d)).GetAwaiter();
                                if (!awaiter.IsCompleted)
                                {
                                    num = (eval_a = 0);
                                    readerAwaiter = awaiter;
                                    eval_b.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                    return;
                                }
                            }

                            TextReader reader = awaiter.GetResult();
                            // A null reader is not an error; finished stays false and the fallback
                            // runs.
                            if (reader == null)
                            {
                                hasReader = false;
                            }
                            else
                            {
                                awaiter2 = reader.ReadToEndAsync().GetAwaiter();
                                if (!awaiter2.IsCompleted)
                                {
                                    num = (eval_a = 1);
                                    textAwaiter = awaiter2;
                                    eval_b.AwaitUnsafeOnCompleted(ref awaiter2, ref this);
                                    return;
                                }
                            }
                        }

                        if (hasReader)
                        {
                            // The whole text is buffered, so the caller gets a StringReader over a
                            // complete string.
                            result = new StringReader(awaiter2.GetResult());
                            finished = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any failure on the reader path, including in ReadToEndAsync, is logged
                        // and swallowed so the fallback still gets a chance.
                        owner.alm.LogWarning(exception,
                            "Error extract text for '{Path}', {Message}, with IFilter, fallback to normal",
                            gh_eval_avz.eval_h(f),
                            exception.Message);
                    }
                }

                if (!finished)
                {
                    try
                    {
                        TaskAwaiter<string> awaiter2 = default(TaskAwaiter<string>);
                        bool awaitText = false;
                        if (num == 3)
                        {
                            awaiter2 = textAwaiter;
                            textAwaiter = default(TaskAwaiter<string>);
                            num = (eval_a = -1);
                            awaitText = true;
                        }
                        else
                        {
                            TaskAwaiter<bool> awaiter3;
                            if (num == 2)
                            {
                                awaiter3 = timeoutAwaiter;
                                timeoutAwaiter = default(TaskAwaiter<bool>);
                                num = (eval_a = -1);
                            }
                            else
                            {
                                // The fallback runs the closure's eval_a delegate on the thread
                                // pool and races it against ame.
                                extractTask = Task.Run<string>(closure.eval_a);
                                awaiter3 = gh_eval_wr.eval_a((Task)extractTask, gh_eval_avz.ame).GetAwaiter();
                                if (!awaiter3.IsCompleted)
                                {
                                    num = (eval_a = 2);
                                    timeoutAwaiter = awaiter3;
                                    eval_b.AwaitUnsafeOnCompleted(ref awaiter3, ref this);
                                    return;
                                }
                            }

                            // True counts as a timeout: it is logged and the result is null, and
                            // extractTask is not awaited further.
                            if (awaiter3.GetResult())
                            {
                                owner.alm.LogWarning("ContentExtractTimeout extract text for '{Path}'", gh_eval_avz.eval_h(f));
                                result = null;
                            }
                            else
                            {
                                string rawText = extractTask.Result;
                                // Empty or null raw text yields null without calling eval_b.
                                if (string.IsNullOrEmpty(rawText))
                                {
                                    result = null;
                                }
                                else
                                {
                                    // eval_b receives the raw text together with the closure's
                                    // eval_b item; an empty string back also yields null.
                                    awaiter2 = owner.eval_b(rawText, closure.eval_b).GetAwaiter();
                                    if (!awaiter2.IsCompleted)
                                    {
                                        num = (eval_a = 3);
                                        textAwaiter = awaiter2;
                                        eval_b.AwaitUnsafeOnCompleted(ref awaiter2, ref this);
                                        return;
                                    }

                                    awaitText = true;
                                }
                            }
                        }

                        if (awaitText)
                        {
                            string text = awaiter2.GetResult();
                            if (string.IsNullOrEmpty(text))
                            {
                                result = null;
                            }
                            else
                            {
                                result = new StringReader(text);
                            }
                        }
                    }
                    catch (Exception exception) when (gh_eval_avz.eval_c(exception))
                    {
                        // Exceptions that eval_c accepts end with a null result and no log entry;
                        // all others fall to the next handler, which logs them and also returns
                        // null.
                        result = null;
                    }
                    catch (Exception exception)
                    {
                        owner.alm.LogWarning(exception,
                            "Error extract text for '{Path}', {Message}",
                            gh_eval_avz.eval_h(f),
                            exception.Message);
                        result = null;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached only by failures outside the two inner try blocks, such as in eval_na or
                // eval_e on the first pass, or by exceptions thrown from inside their handlers.
                eval_a = -2;
                closure = null;
                eval_b.SetException(exception);
                return;
            }

            eval_a = -2;
            closure = null;
            eval_b.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            eval_b.SetStateMachine(stateMachine);
        }
    }

    [CompilerGenerated]
    [StructLayout(LayoutKind.Auto)]
    private partial struct ep : IAsyncStateMachine
    {
        public int eval_a;

        public AsyncTaskMethodBuilder<string> eval_b;

        public gh_eval_av9 eval_c;

        /// <summary>
        /// Takes a gh_eval_axi plus the gh_eval_av9 held in eval_c and produces text
        /// asynchronously.
        /// </summary>
        public Func<gh_eval_axi, gh_eval_av9, Task<string>> eval_d;

        public Func<gh_eval_axi, string> eval_e;

        /// <summary>
        /// Held in a field so the gh_eval_axi, the first parameter of both delegates, survives
        /// across awaits.
        /// </summary>
        private gh_eval_axi eval_f;

        private TaskAwaiter<TextReader> eval_g;

        private TextReader eval_h;

        private TaskAwaiter<string> eval_i;

        [NonSerialized]
        internal string eval_j;
    }
}

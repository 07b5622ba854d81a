/*
 * Lifecycle contract for a disposable background worker exposing its WorkerState; pausing is
 * synchronous, while resuming and running are asynchronous.
 */
using System;
using System.Threading.Tasks;

namespace VeltaZa;

interface IBackgroundWorker : IDisposable
{
	WorkerState State { get; }

	void Start();

	void Stop();

	Task OnErrorAsync(Exception exception);

	Task RunAsync();

	void Pause();

	Task ResumeAsync();
}

/*
 * Runs an external process, forwards each redirected stdout and stderr line to subscribers, and
 * buffers the text into a ProcessResult. RunAsync has Prepare set redirection and attach handlers,
 * then starts the process and begins asynchronous line reading. It waits either without limit or
 * until a timeout, which kills the process tree. The two line handlers append to their own buffer
 * and a combined one under a spin lock. GetResult prefers these event buffers and falls back to
 * the buffers filled by ReadOutputAsync and ReadErrorAsync.
 */
using Priravio.Core.Private;

namespace Priravio.Core.Game;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

class ProcessRunner : IDisposable {
	/// <summary>
	/// Set in OnExited; once true, both data handlers drop any further lines.
	/// </summary>
	bool exited;

	StringBuilder? output, error, all;

	bool returnOnTimeout;

	readonly bool redirectError, redirectOutput;

	Process process;
	TimeSpan timeout;

	TaskCompletionSource<ProcessResult>? completion;

	StringBuilder? readAll, readOutput, readError;

	/// <summary>
	/// SpinLock is a mutable struct, so it is a plain field rather than readonly and Enter and Exit
	/// act on the same instance.
	/// </summary>
	SpinLock spinLock;

	public event EventHandler<string>? OutputDataReceived;
	public event EventHandler<string>? ErrorDataReceived;
	public event EventHandler<string>? DataReceived;

	public bool ReturnOnTimeout { get => this.returnOnTimeout; set => this.returnOnTimeout = value; }

	public bool RedirectError => this.redirectError;
	public bool RedirectOutput => this.redirectOutput;

	public ProcessRunner(ProcessStartInfo si, bool redirectOutput = true, bool redirectError = true) {
		this.redirectOutput = redirectOutput;
		this.redirectError = redirectError;
		this.all = new();
		this.output = new();
		this.error = new();
		this.process = new Process();
		this.process.StartInfo = si;
	}

	public Process Process => this.process;
	public ProcessStartInfo StartInfo { get => this.process.StartInfo; set => this.process.StartInfo = value; }

	public TimeSpan TimeoutInMilliSeconds { get => this.timeout; set => this.timeout = value; }

	/// <summary>
	/// Copies the current start info onto the given process and disposes the previous one before
	/// running it.
	/// </summary>
	public async Task<ProcessResult> RunAsync(Process process) {
		process.StartInfo = this.process.StartInfo;
		var previous = this.process;
		previous?.Dispose();
		this.process = process;

		return await this.RunAsync();
	}

	public async Task<ProcessResult> RunAsync() {
		var startInfo = this.StartInfo;
		var process = this.process;
		this.Prepare(startInfo, process);

		process.Start();
		if (this.RedirectOutput) process.BeginOutputReadLine();
		if (this.RedirectError) process.BeginErrorReadLine();

		int exit = 0;
		try {
			var limit = this.TimeoutInMilliSeconds;
			// A zero TimeSpan means wait with no limit; with 5 seconds, the token cancels after 5
			// s and WaitForExitAsync throws OperationCanceledException.
			if (limit.Ticks != 0) {
				var ct = new CancellationTokenSource(this.TimeoutInMilliSeconds);
				ct.CancelAfter(this.TimeoutInMilliSeconds);
				await process.WaitForExitAsync(ct.Token);
			} else await process.WaitForExitAsync();

			try { exit = process.ExitCode; } catch (Exception) { exit = -1; }
		} catch (Exception ex) {
			// ExitCode throws while the process is still running, so a timed-out run records -1.
			try { exit = process.ExitCode; } catch (Exception) { exit = -1; }

			if (ex is OperationCanceledException) {
				// Kill(true) ends the whole process tree; failures are ignored because the process
				// may have exited in the meantime.
				try { process.Kill(true); } catch (Exception) { }
			}

			// Only a timeout with ReturnOnTimeout set returns the text buffered so far; any other
			// exception is rethrown.
			if (ex is OperationCanceledException && this.ReturnOnTimeout) {
				var partial = await this.CollectAsync();
				try {
					process.Dispose();
				} catch (Exception) { }
				return new ProcessResult(exit, partial);
			}

			throw;
		}

		return new ProcessResult(exit, await this.CollectAsync());
	}

	/// <summary>
	/// Must run before Start, because the redirect flags must already be set when the process
	/// starts for BeginOutputReadLine and BeginErrorReadLine to work.
	/// </summary>
	void Prepare(ProcessStartInfo start, Process process) {
		if (this.RedirectOutput) {
			start.RedirectStandardOutput = true;
			process.OutputDataReceived += this.OnOutputData;
		}

		if (this.RedirectError) {
			start.RedirectStandardError = true;
			process.ErrorDataReceived += this.OnErrorData;
		}

		process.EnableRaisingEvents = true;
	}

	ValueTask<ProcessOutput> CollectAsync() => new(this.GetResult());

	async Task<string> ReadOutputAsync() {
		var text = await this.process.StandardOutput.ReadToEndAsync();

		if (this.readOutput != null) {
			this.readOutput.Append(text);
			this.AppendAll(text);
			return this.readOutput.ToString();
		}

		this.readOutput = new(text);
		this.AppendAll(text);
		return text;
	}

	/// <summary>
	/// The first chunk starts the buffer with no line break; each later chunk is appended followed
	/// by a line break.
	/// </summary>
	void AppendAll(string value) {
		if (this.readAll == null)
			this.readAll = new(value);
		else
			this.readAll.AppendLine(value);
	}

	async Task<string> ReadErrorAsync() {
		var text = await this.process.StandardError.ReadToEndAsync();

		if (this.readError != null) {
			this.readError.AppendLine(text);
			return this.readError.ToString();
		}

		this.readError = new(text);
		return text;
	}

	Task<ProcessOutput> ReadAsync()
		=> Task.FromException<ProcessOutput>(new InvalidOperationException("Could not explicit read output in UseRedirect mode"));

	public ProcessOutput GetResult() => new ProcessOutput(this.GetOutputText(), this.GetErrorText(), this.GetAllText());

	/// <summary>
	/// Returns null rather than an empty string when neither buffer has text.
	/// </summary>
	string? GetAllText() {
		if (this.all is { Length: > 0 }) return this.all.ToString();
		if (this.readAll is { Length: > 0 }) return this.readAll.ToString();
		return null;
	}

	string? GetErrorText() {
		if (this.error is { Length: > 0 }) return this.error.ToString();
		if (this.readError is { Length: > 0 }) return this.readError.ToString();
		return null;
	}

	string? GetOutputText() {
		if (this.output is { Length: > 0 }) return this.output.ToString();
		if (this.readOutput is { Length: > 0 }) return this.readOutput.ToString();
		return null;
	}

	void OnExited(object sender, EventArgs e) {
		var process = (Process)sender;
		this.exited = true;

		var result = this.CollectAsync().GetAwaiter().GetResult();
		this.completion?.SetResult(new ProcessResult(process.ExitCode, result));
	}

	public void AddEnvironment(IDictionary<string, string> environment) {
		foreach (var value in environment)
			this.process.StartInfo.Environment[value.Key] = value.Value;
	}

	void OnErrorData(object sender, DataReceivedEventArgs e) {
		if (this.exited) return;

		var text = e.Data;
		// A null Data marks the end of the stream; empty lines are dropped as well, so blank lines
		// never reach subscribers or buffers.
		if (text == null || text.Length <= 0) return;

		this.ErrorDataReceived?.Invoke(this, text);
		this.DataReceived?.Invoke(this, text);

		// Exit is called only when Enter actually took the lock, as the taken flag reports.
		bool taken = false;
		this.spinLock.Enter(ref taken);
		try {
			this.all?.AppendLine(text);
			this.error?.AppendLine(text);
		}
		finally { if (taken) this.spinLock.Exit(); }
	}

	void OnOutputData(object sender, DataReceivedEventArgs e) {
		if (this.exited) return;

		var text = e.Data;
		if (text == null || text.Length <= 0) return;

		this.OutputDataReceived?.Invoke(this, text);
		this.DataReceived?.Invoke(this, text);

		bool taken = false;
		this.spinLock.Enter(ref taken);
		try {
			this.output?.AppendLine(text);
			this.all?.AppendLine(text);
		}
		finally { if (taken) this.spinLock.Exit(); }
	}

	/// <summary>
	/// Unhooks handlers by the same flags that governed subscription in Prepare.
	/// </summary>
	public void Dispose() {
		if (this.RedirectOutput)
			this.process.OutputDataReceived -= this.OnOutputData;

		if (this.RedirectError)
			this.process.ErrorDataReceived -= this.OnErrorData;

		this.process?.Dispose();
	}
}

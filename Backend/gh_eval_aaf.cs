/*
 * Wraps System.Diagnostics.Process so that callers deal with processes only as plain objects and
 * callbacks. StartProcess builds and launches a child process, routes its output, error and exit
 * events to delegates held in a StartHandlers instance, and returns the Process typed as object.
 * TryGetExitCode, Kill, GetProcessId and WaitForExit take that object back and cast it. When it is
 * not a Process they return a default or do nothing. WatchProcessExit attaches an exit callback to
 * a process found by id, and the remaining methods report paths, ids and names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

internal class ProcessHelper
{
	public string GetEntryDirectory()
	{
		return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
	}

	public IntPtr GetProcessHandle(int processId)
	{
		// Adds a reference to the SafeHandle before exposing the raw handle value.
		SafeHandle handle = Process.GetProcessById(processId).SafeHandle;
		bool added = false;
		handle.DangerousAddRef(ref added);
		return handle.DangerousGetHandle();
	}

	/// <summary>
	/// Only the callbacks that are supplied get their streams redirected or their events hooked, so
	/// a null onOutput leaves standard output unredirected.
	/// </summary>
	public object StartProcess(string fileName, string arguments, string workingDirectory, IDictionary<string, string> environment, Action<object, string> onError, Action<object> onExited, Action<object, string> onOutput)
	{
		ProcessHelper.StartHandlers handlers = new ProcessHelper.StartHandlers();
		handlers.OnOutput = onOutput;
		handlers.OnError = onError;
		handlers.OnExited = onExited;
		Process process = new Process();
		try
		{
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.WorkingDirectory = workingDirectory;
			process.StartInfo.FileName = fileName;
			process.StartInfo.Arguments = arguments;
			process.EnableRaisingEvents = true;
			if (environment != null)
			{
				using (IEnumerator<KeyValuePair<string, string>> enumerator = environment.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, string> keyValuePair = enumerator.Current;
						// A later duplicate key overwrites an earlier value, and entries not in
						// the dictionary keep their inherited values.
						process.StartInfo.Environment[keyValuePair.Key] = keyValuePair.Value;
					}
				}
			}
			if (handlers.OnOutput != null)
			{
				process.StartInfo.RedirectStandardOutput = true;
				process.OutputDataReceived += new DataReceivedEventHandler(handlers.HandleOutput);
			}
			if (handlers.OnError != null)
			{
				process.StartInfo.RedirectStandardError = true;
				process.ErrorDataReceived += new DataReceivedEventHandler(handlers.HandleError);
			}
			if (handlers.OnExited != null)
			{
				process.Exited += new EventHandler(handlers.HandleExited);
			}
			// The asynchronous reads can only begin after Start, which is why they follow it here.
			process.Start();
			if (handlers.OnError != null)
			{
				process.BeginErrorReadLine();
			}
			if (handlers.OnOutput != null)
			{
				process.BeginOutputReadLine();
			}
		}
		catch (Exception)
		{
			// The Process is disposed before the exception is rethrown, so a failed launch returns
			// nothing.
			process.Dispose();
			throw;
		}
		return process;
	}

	public string GetExecutablePath()
	{
		return Process.GetCurrentProcess().MainModule.FileName;
	}

	public string GetAssemblyDirectory()
	{
		return Path.GetDirectoryName(IntrospectionExtensions.GetTypeInfo(typeof(ProcessHelper)).Assembly.Location);
	}

	public int GetCurrentProcessId()
	{
		return Process.GetCurrentProcess().Id;
	}

	public string GetProcessName(int processId)
	{
		return Process.GetProcessById(processId).ProcessName;
	}

	public bool TryGetExitCode(object processObject, out int exitCode)
	{
		Process process = processObject as Process;
		try
		{
			if (process != null)
			{
				// A process that is still running yields false with exitCode 0, the same result as
				// a non-Process argument or an InvalidOperationException.
				if (!process.HasExited)
				{
					exitCode = 0;
					return false;
				}
				exitCode = process.ExitCode;
				return true;
			}
		}
		catch (InvalidOperationException)
		{
		}
		exitCode = 0;
		return false;
	}

	public void WatchProcessExit(int processId, Action<object> onExited)
	{
		ProcessHelper.ExitHandler handler = new ProcessHelper.ExitHandler();
		handler.OnExited = onExited;
		try
		{
			Process processById = Process.GetProcessById(processId);
			processById.EnableRaisingEvents = true;
			processById.Exited += new EventHandler(handler.HandleExited);
		}
		catch (ArgumentException)
		{
			Action<object> callback = handler.OnExited;
			if (callback != null)
			{
				callback(null);
			}
		}
	}

	public void Kill(object processObject)
	{
		Process process = processObject as Process;
		try
		{
			if (process != null && !process.HasExited)
			{
				process.Kill();
			}
		}
		catch (InvalidOperationException)
		{
		}
	}

	public int GetProcessId(object processObject)
	{
		Process process = processObject as Process;
		if (process != null)
		{
			return process.Id;
		}
		// -1 stands for any argument that is not a Process.
		return -1;
	}

	public void WaitForExit(object processObject)
	{
		Process process = processObject as Process;
		if (process == null)
		{
			return;
		}
		if (process.HasExited)
		{
			return;
		}
		process.WaitForExit();
	}

	private sealed class StartHandlers
	{
		/// <summary>
		/// Data is null once the redirected stream closes, and that null is passed to the callback
		/// unchanged.
		/// </summary>
		internal void HandleOutput(object sender, DataReceivedEventArgs e)
		{
			this.OnOutput.Invoke(sender as Process, e.Data);
		}

		internal void HandleError(object sender, DataReceivedEventArgs e)
		{
			this.OnError.Invoke(sender as Process, e.Data);
		}

		internal void HandleExited(object sender, EventArgs e)
		{
			Process process = sender as Process;
			try
			{
				// Waits at most 500 ms before invoking OnExited. An InvalidOperationException here
				// is swallowed so that the callback still runs.
				process.WaitForExit(500);
			}
			catch (InvalidOperationException)
			{
			}
			this.OnExited.Invoke(process);
		}

		public Action<object, string> OnOutput;

		public Action<object, string> OnError;

		public Action<object> OnExited;
	}

	private sealed class ExitHandler
	{
		/// <summary>
		/// The sender, the exited Process, is passed on. A null OnExited makes the event a no-op.
		/// </summary>
		internal void HandleExited(object sender, EventArgs e)
		{
			Action<object> callback = this.OnExited;
			if (callback == null)
			{
				return;
			}
			callback(sender);
		}

		public Action<object> OnExited;
	}
}

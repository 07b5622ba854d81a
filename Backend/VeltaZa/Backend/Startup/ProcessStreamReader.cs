using System.Diagnostics;
using System.IO;
using System.Text;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Reads one output stream of a started process to its end, keeping the text read.
/// </summary>
internal class ProcessStreamReader
{
	private readonly StringBuilder _text = new();

	public ProcessStreamReader(StreamReader reader)
	{
		Completion = Task.Run(async () =>
		{
			string line;
			while ((line = await reader.ReadLineAsync()) != null)
			{
				lock (_text)
					_text.AppendLine(line);
			}
		});
	}

	public Task Completion { get; }

	public string Text
	{
		get
		{
			lock (_text)
				return _text.ToString();
		}
	}
}

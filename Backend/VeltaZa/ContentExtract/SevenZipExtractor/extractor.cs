/*
 * Runs a 7-Zip "e" extraction: builds a command line, encodes it with the library's encoding, and
 * passes it through unmanaged memory to the native execute call.
 */
#region Using directives


using System.IO;
using System.Runtime.InteropServices;
using System.Text;

#endregion

namespace VeltaZa.ContentExtract.SevenZipExtractor
{

	static class SevenZipCommand
	{
		public static int Extract(string archivePath, string arguments, string outputDirectory)
		{
			if (!Directory.Exists(outputDirectory))
			{
				Directory.CreateDirectory(outputDirectory);
			}
			StringBuilder command = new StringBuilder("e \"" + RemoveQuotes(archivePath) + "\" " + arguments);
			// The path follows the switch with no space, e.g. -o"out\dir".
			AppendSwitch(command, "-o", RemoveQuotes(outputDirectory));
			var text = command.ToString();
			// The four extra bytes stay zero, so zero bytes follow the encoded text.
			var bytes = new byte[SevenZipLib.SevenZip.CharEncoding.GetByteCount(text) + 4];
			SevenZipLib.SevenZip.CharEncoding.GetBytes(text, 0, command.Length, bytes, 0);
			var pointer = Marshal.AllocHGlobal(bytes.Length);
			try
			{
				Marshal.Copy(bytes, 0, pointer, bytes.Length);
				return SevenZipLib.SevenZip.ServenZipExecute(pointer);
			}
			finally
			{
				// Runs even if the native call throws, so the unmanaged buffer is released.
				Marshal.FreeHGlobal(pointer);
			}
		}
		static void AppendSwitch(StringBuilder command, string name, string value = null)
		{
			command.Append(" ").Append(name);
			if (value != null)
			{
				command.Append("\"").Append(value).Append("\"");
			}
		}
		/// <summary>
		/// Strips every quote so the quoting added above isn't doubled; null stays null.
		/// </summary>
		static string RemoveQuotes(string value) => value?.Replace("\"", string.Empty);
	}
}

/*
 * Loads stop words, one per line, from a file or an embedded resource into a dictionary, then
 * checks words against it. Before the dictionary lookup, IsStopWord can also reject ASCII-initial
 * words by length alone. Call LoadStopWords first, because the dictionary starts empty. Both
 * methods lowercase a word only when its first character is ASCII, so stored keys and lookup keys
 * match.
 */
using System;
using System.Collections.Generic;

internal class StopWordFilter
{
	[NonSerialized]
	private string source;

	private Dictionary<string, string> stopWords = new Dictionary<string, string>();

	public bool IsStopWord(string word, bool filterEnglish, int maxEnglishLength, bool filterNumeric, int maxNumericLength)
	{
		if (word == null || word == "")
		{
			return false;
		}
		string key;
		// Example: with filterEnglish on and maxEnglishLength 3, "hello" is a stop word even if it
		// is not in the list.
		if (word[0] < 128)
		{
			if (filterEnglish && word.Length > maxEnglishLength && (word[0] < '0' || word[0] > '9'))
			{
				return true;
			}
			if (filterNumeric && word.Length > maxNumericLength && word[0] >= '0' && word[0] <= '9')
			{
				return true;
			}
			key = word.ToLower();
		}
		else
		{
			key = word;
		}
		return stopWords.ContainsKey(key);
	}

	public void LoadStopWords(string fileName)
	{
		stopWords = new Dictionary<string, string>();
		System.IO.StreamReader streamReader;
		System.IO.Stream stream = null;
		if (!System.IO.File.Exists(fileName))
		{
			System.Reflection.Assembly assembly = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(StopWordFilter)).Assembly;
			string name = assembly.GetName().Name;
			// When the file is missing, the directory part is dropped and the file name is looked
			// up under the assembly's Resources namespace.
			stream = assembly.GetManifestResourceStream(name + ".Resources." + System.IO.Path.GetFileName(fileName));
			streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
		}
		else
		{
			streamReader = new System.IO.StreamReader(new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read), System.Text.Encoding.UTF8);
		}
		while (!streamReader.EndOfStream)
		{
			string text = streamReader.ReadLine();
			if (string.IsNullOrEmpty(text))
			{
				continue;
			}
			string key = (text[0] >= '\u0080') ? text : text.ToLower();
			// If two lines lowercase to the same key, the first one is kept.
			if (!stopWords.ContainsKey(key))
			{
				stopWords.Add(key, text);
			}
		}
		streamReader.Dispose();
		stream?.Dispose();
	}
}

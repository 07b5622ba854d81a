/*
 * Reads a comma-separated synonym file into memory on a background task during async
 * initialization and answers lookups against it. Each line forms one group, and every word on it
 * maps to that line's array, itself included. If the file is missing, lookups return null.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using System.Text;

internal class SynonymDictionary: IAsyncInitService
{
    private readonly string synonymFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data/Resource/PanGu/Dictionaries/Synonym.txt");
    private Dictionary<string, string[]> synonyms;

    public Task InitAsync(IServiceScopeContext context)
      => Task.Run(() => Load(context));

    private void Load(IServiceScopeContext context)
        => synonyms = ReadSynonyms(synonymFilePath);

    private Dictionary<string, string[]> ReadSynonyms(string filepath)
    {
        if (!File.Exists(filepath))
        {
            return null;
        }
        Dictionary<string, string[]> dictionary = new(10000);
        using (StreamReader streamReader = new(filepath, Encoding.Default))
        {
            while (streamReader.ReadLine() is { } line)
            {
                string[] array = line.Split(',');
                string[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    string text2 = array2[i];
                    // A word on several lines keeps the last line's array: "a,b" then "b,c" maps a
                    // to [a,b] and b to [b,c].
                    dictionary[text2] = array;
                }
            }
        }
        return dictionary;
    }

    public string[] GetSynonyms(string key)
    {
        // Also null while InitAsync is still running.
        if (synonyms == null)
        {
            return null;
        }
        // Scans every entry for an exact, case-sensitive key match.
        foreach (var kvp in synonyms)
        {
            if (kvp.Key == key)
            {
                return kvp.Value;
            }
        }
        return null;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads the evaluation data set: CSV (RFC 4180 quoting), a row per query: the query, then the expected files (one per
/// column, or several in one column split by '|'). A first row whose first column is "query" is the header. Rows of the same
/// query are merged.
/// </summary>
internal static class SearchQualityCsvReader
{
    public static async Task<List<SearchQualityCase>> ReadAsync(Stream stream)
    {
        using var reader = new StreamReader(stream, Encoding.UTF8, true);
        var text = await reader.ReadToEndAsync();
        var cases = new List<SearchQualityCase>();
        var first = true;
        foreach (var row in ParseRows(text))
        {
            if (first && row.Count > 0 && string.Equals(row[0].Trim(), "query", StringComparison.OrdinalIgnoreCase))
            {
                first = false;
                continue;
            }

            first = false;
            var query = row.Count > 0 ? row[0].Trim() : string.Empty;
            if (query.Length == 0)
            {
                continue;
            }

            var expected = row.Skip(1)
                .SelectMany(x => x.Split('|'))
                .Select(x => x.Trim())
                .Where(x => x.Length > 0);
            var item = cases.FirstOrDefault(x => x.Query == query);
            if (item == null)
            {
                item = new SearchQualityCase { Query = query };
                cases.Add(item);
            }

            item.Expected.AddRange(expected.Where(x => !item.Expected.Contains(x)));
        }

        if (cases.Count == 0)
        {
            throw new UserFriendlyException("评估数据文件中没有查询");
        }

        return cases;
    }

    private static IEnumerable<List<string>> ParseRows(string text)
    {
        var row = new List<string>();
        var cell = new StringBuilder();
        var quoted = false;
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }

                row.Add(cell.ToString());
                cell.Clear();
                yield return row;
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }

        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            yield return row;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

internal class IndexStateFile
{
    private gh_eval_cc _context;
    private string _directory;

    private const int StateVersion = 1;

    public IndexStateFile(gh_eval_cc context)
    {
        _context = context;
        _directory = gh_eval_k7.eval_a(context);
    }

    public async Task InitializeAsync()
    {
        var statePath = Path.Combine(_directory, $"idx_v{StateVersion}.stat");
    }

    private async Task<(StateCheckResult, string)> CheckStateAsync(string statePath)
    {
        var now = gh_eval_v5.eval_b();
        var fingerprint = gh_eval_bek.n();
        var hardware = gh_eval_ds.eval_b(fingerprint);
        var created = false;
        StateRecord record;

        if (File.Exists(statePath))
        {
            var text = await File.ReadAllTextAsync(statePath, default);
            if (text == null || text.Length == 0)
            {
                return (StateCheckResult.FileInvalid, "File empty");
            }

            try
            {
                var loaded = JsonSerializer.Deserialize<StateRecord>(gh_eval_d0.eval_a(text), (JsonSerializerOptions)null);
                if (loaded == null)
                {
                    return (StateCheckResult.FileInvalid, "File empty");
                }
                record = loaded;
            }
            catch (Exception)
            {
                return (StateCheckResult.FileInvalid, "File format error");
            }
        }
        else
        {
            var newRecord = new StateRecord
            {
                Version = 1,
                Instance = Guid.NewGuid().ToString("N").Substring(0, 6),
                Har = hardware,
                Date = gh_eval_v7.eval_a(now)
            };
            await File.WriteAllTextAsync(statePath, gh_eval_d0.eval_b(JsonSerializer.Serialize(newRecord, (JsonSerializerOptions)null)), default);
            record = newRecord;
            created = true;
        }

        if (created && record.Har != hardware)
        {
            return (StateCheckResult.HardwareMismatch, "Har invalid");
        }

        return (StateCheckResult.Ok, "OK");
    }

    private enum StateCheckResult { Ok, FileInvalid, HardwareMismatch }

    private class PropertiesRecord
    {
        [JsonPropertyName("v")] public int Version;
        [JsonPropertyName("props")] public Dictionary<string, string[]> Properties;
    }

    private class StateRecord
    {
        [JsonPropertyName("v")] public int Version;
        [JsonPropertyName("dt")] public long Date;
        [JsonPropertyName("ins")] public string Instance { get; set; }
        [JsonPropertyName("ha")] public string Har { get; set; }
    }
}

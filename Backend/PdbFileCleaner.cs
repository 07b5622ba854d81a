/*
 * At startup, records in a JSON file under the content root whether the tree held no .pdb files,
 * then tries to delete each .pdb found there. InitAsync runs CleanProject on the thread pool,
 * which loads the record via ReadObj and saves it via WriteObj only when the flag changed.
 */
using System;
using System.IO;
using System.Threading.Tasks;

class PdbFileCleaner : IAsyncInitService
{
    private readonly Microsoft.Extensions.Hosting.IHostEnvironment _env;

    public PdbFileCleaner(Microsoft.Extensions.Hosting.IHostEnvironment env)
    {
        _env = env;
    }

    public Task InitAsync(IServiceScopeContext request)
    {
        return Task.Run(CleanProject);
    }

    static void WriteObj(FileInfo file, PdbPurgeRecord obj)
    {
        File.WriteAllText(file.FullName, JsonTextHelper.ToJson<PdbPurgeRecord>(obj));
    }

    static PdbPurgeRecord? ReadObj(FileInfo file)
    {
        try
        {
            if (file.Exists)
                return JsonTextHelper.Deserialize<PdbPurgeRecord>(File.ReadAllText(file.FullName));
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        // A missing file or a read or parse failure gives null, so CleanProject starts from a new
        // record.
        return null;
    }

    void CleanProject()
    {
        var rootDir = _env.ContentRootPath;
        var checkFile = new FileInfo(Path.Combine(rootDir, "checkob.json"));
        var obj = ReadObj(checkFile);
        if (obj == null)
        {
            obj = new PdbPurgeRecord();
        }

        string[] pdbFiles = Directory.GetFiles(rootDir, "*.pdb", SearchOption.AllDirectories);
        int changes = 0;

        // Example: a stored true with no .pdb files becomes false and counts one change, so the
        // file is rewritten. A stored false with .pdb files present stays false, and nothing is
        // written.
        if (pdbFiles?.Length > 0 || obj.HasPured == true)
        {
            bool? previous = obj.HasPured;
            obj.HasPured = false;
            if (previous != obj.HasPured)
                changes++;
        }
        else
        {
            // Reached with no .pdb files and a null or false flag. The flag is set true without
            // counting a change.
            obj.HasPured = true;
            PdbPurgeState._HasPured = true;
        }

        if (changes > 0)
        {
            WriteObj(checkFile, obj);
        }

        if (pdbFiles == null || pdbFiles.Length <= 0)
            return;

        for (int i = 0; i < pdbFiles.Length; i++)
        {
            string pdbPath = pdbFiles[i];
            try
            {
                // Failures are ignored, so the remaining files still get a delete attempt.
                File.Delete(pdbPath);
            }
            catch (Exception)
            {
            }
        }
    }
}

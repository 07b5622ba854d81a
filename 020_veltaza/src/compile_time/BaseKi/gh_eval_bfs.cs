using System;
using System.IO;
using System.Threading.Tasks;

class gh_eval_bfs : gh_eval_bgr
{
    private readonly Microsoft.Extensions.Hosting.IHostEnvironment _env;

    public gh_eval_bfs(Microsoft.Extensions.Hosting.IHostEnvironment env)
    {
        _env = env;
    }

    public Task eval_bn(gh_eval_abb request)
    {
        return Task.Run(CleanProject);
    }

    static void WriteObj(FileInfo file, gh_eval_bfr obj)
    {
        File.WriteAllText(file.FullName, gh_eval_ac8.eval_b<gh_eval_bfr>(obj));
    }

    static gh_eval_bfr? ReadObj(FileInfo file)
    {
        try
        {
            if (file.Exists)
                return gh_eval_ac8.eval_a<gh_eval_bfr>(File.ReadAllText(file.FullName));
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        return null;
    }

    void CleanProject()
    {
        var rootDir = _env.ContentRootPath;
        var checkFile = new FileInfo(Path.Combine(rootDir, "checkob.json"));
        var obj = ReadObj(checkFile);
        if (obj == null)
        {
            obj = new gh_eval_bfr();
        }

        string[] pdbFiles = Directory.GetFiles(rootDir, "*.pdb", SearchOption.AllDirectories);
        int changes = 0;

        if (pdbFiles?.Length > 0 || obj.HasPured == true)
        {
            bool? previous = obj.HasPured;
            obj.HasPured = false;
            if (previous != obj.HasPured)
                changes++;
        }
        else
        {
            obj.HasPured = true;
            gh_eval_bfq._HasPured = true;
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
                File.Delete(pdbPath);
            }
            catch (Exception)
            {
            }
        }
    }
}

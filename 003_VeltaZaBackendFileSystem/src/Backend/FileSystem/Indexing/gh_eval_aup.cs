using System;

namespace VeltaZa;

internal class gh_eval_aup : gh_eval_ol, gh_eval_oq, gh_eval_op
{
    [Obsolete]
    public gh_eval_aup() { }

    public gh_eval_aup(gh_eval_oo file, gh_eval_aun excerpt, string from, float score) : this((gh_eval_ol)file, excerpt, from, score)
    {
        this.CreatedAtUtc = file.CreatedAtUtc;
        this.LastWriteAtUtc = file.LastWriteAtUtc;
        this.LastAccessAtUtc = file.LastAccessAtUtc;
        this.Size = file.Size;
    }

    public gh_eval_aup(gh_eval_ol fileWithContent, gh_eval_aun excerpt, string from, float score)
    {
        this.Score = score;
        this.From = from;

        this.Id = gh_eval_awo.b<gh_eval_ol>(fileWithContent);
        this.Name = fileWithContent.Name;
        this.Extension = fileWithContent.Extension;
        this.Directory = fileWithContent.Directory;

        this.FileType = fileWithContent.FileType;
        this.Path = gh_eval_awo.eval_a<gh_eval_ol>(fileWithContent);

        this.Excerpts = excerpt;
    }

    public string Id { get; set; }

    public int? LexicalDocumentId { get; set; }

    public string Name { get; set; }

    [Obsolete]
    public string ExtensionName { get { return this.Extension; } set { this.Extension = value; } }

    public string Extension { get; set; }

    public string Directory { get; set; }

    public gh_eval_ok FileType { get; set; }

    [Obsolete]
    public gh_eval_ok FileSystemType { get { return this.FileType; } set { this.FileType = value; } }

    [Obsolete]
    public string FullPath { get { return this.Path; } set { this.Path = value; } }

    public string Path { get; set; }

    public string From { get; set; }

    public float Score { get; set; }

    public gh_eval_aun Excerpts { get; set; }

    public long Size { get; set; }

    public System.DateTime LastWriteAtUtc { get; set; }

    public System.DateTime LastAccessAtUtc { get; set; }

    public System.DateTime CreatedAtUtc { get; set; }
}

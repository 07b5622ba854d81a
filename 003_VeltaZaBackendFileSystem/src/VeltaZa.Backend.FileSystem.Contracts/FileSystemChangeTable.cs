using System;

internal class FileSystemChangeTable : LongTableIdGenerator
{
    [NonSerialized]
    private string reserved;
    public FileSystemChangeTable(gh_eval_bg source)
      : base(source)
    {
    }
    protected override string GetTableName()
    {
        return "tz_FileSystemChange";
    }
}

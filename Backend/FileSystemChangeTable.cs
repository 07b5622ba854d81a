/*
 * Points the inherited id generator at table tz_FileSystemChange, passing the SQL dialect to the
 * base.
 */
using System;

internal class FileSystemChangeTable : LongTableIdGenerator
{
    [NonSerialized]
    private string reserved;
    public FileSystemChangeTable(ISqlDialect source)
      : base(source)
    {
    }
    protected override string GetTableName()
    {
        return "tz_FileSystemChange";
    }
}

/*
 * Defines the row that records one retry of a failed change, or of one of its effects, together
 * with the id generator and the NHibernate mapping for the same table. Ids are assigned by the
 * application rather than the database, so each record must get its Id from the generator before
 * it is saved. FileType is stored as an int column and CreatedAt is mapped as a UTC date time.
 */
using System;
using FluentNHibernate.Mapping;
using NHibernate.Type;
using Priravio.Data.NHibernate;
using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem.FileSystem;

internal class FileSystemChangeRetry
{
    public long Id { get; set; }
    public long ChangeId { get; set; }
    /// <summary>
    /// Null when the retry is for the change itself rather than for one of its effects.
    /// </summary>
    public long? ChangeEffectId { get; set; }
    public FileSystemObjectType FileType { get; set; }
    public string Path { get; set; }
    public string FileId { get; set; }
    public int FileVersion { get; set; }
    public string HandlerType { get; set; }
    public string ErrorMessage { get; set; }
    /// <summary>
    /// One more than the retry count of the change or effect at the time the record is created.
    /// </summary>
    public int RetrySequence { get; set; }
    public DateTime CreatedAt { get; set; }
}

internal class FileSystemChangeRetryIdGenerator : TableIdGenerator
{
    /// <summary>
    /// Must match the mapped table name so the ids it hands out belong to the same table.
    /// </summary>
    protected override string TableName => "tz_FileSystemChangeRetry";

    public FileSystemChangeRetryIdGenerator(IIdGeneratorStore store) : base(store)
    {
    }
}

internal class FileSystemChangeRetryMapping : ClassMap<FileSystemChangeRetry>
{
    public FileSystemChangeRetryMapping()
    {
        Not.LazyLoad();
        Table("tz_FileSystemChangeRetry");
        // Assigned means NHibernate never generates this key, so a record saved with an unset Id
        // keeps whatever value it holds.
        Id(m => m.Id).GeneratedBy.Assigned().Column("Id");

        Map(m => m.ChangeId).Column(nameof(FileSystemChangeRetry.ChangeId));
        Map(m => m.ChangeEffectId).Column(nameof(FileSystemChangeRetry.ChangeEffectId));
        Map(m => m.FileId).Column(nameof(FileSystemChangeRetry.FileId));
        Map(m => m.FileType).CustomType<int>().Column(nameof(FileSystemChangeRetry.FileType));
        Map(m => m.Path).Column(nameof(FileSystemChangeRetry.Path));
        Map(m => m.FileVersion).Column(nameof(FileSystemChangeRetry.FileVersion));
        Map(m => m.ErrorMessage).Column(nameof(FileSystemChangeRetry.ErrorMessage));
        Map(m => m.HandlerType).Column(nameof(FileSystemChangeRetry.HandlerType));
        Map(m => m.RetrySequence).Column(nameof(FileSystemChangeRetry.RetrySequence));
        Map(m => m.CreatedAt).Column(nameof(FileSystemChangeRetry.CreatedAt)).CustomType<UtcDateTimeType>();
    }
}

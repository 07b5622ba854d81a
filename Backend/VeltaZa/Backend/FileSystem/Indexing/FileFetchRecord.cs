/*
 * Value object recording a fetch: the file's id and path, the file's timestamp and the fetch time,
 * both in UTC. The parameterless constructor leaves the strings null and both dates at
 * DateTime.MinValue.
 */
using System;
using Priravio.Ddd.Contracts;

namespace VeltaZa.Backend.FileSystem.Indexing
{
    [ValueObject]
    internal class FileFetchRecord
    {
        public FileFetchRecord() { }

        public FileFetchRecord( string fileId, string filePath, DateTime fileDateUtc, DateTime fetchAtUtc )
        {
            FileId=fileId;
            FilePath=filePath;
            FileDateUtc=fileDateUtc;
            FetchAtUtc=fetchAtUtc;
        }

        public string FileId { get; set; }

        public string FilePath { get; set; }

        public DateTime FileDateUtc { get; set; }

        public DateTime FetchAtUtc { get; set; }
    }
}

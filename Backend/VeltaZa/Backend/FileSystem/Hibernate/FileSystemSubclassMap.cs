/*
 * Maps EntityFileSystem to the tz_FileSystem table with Fluent NHibernate in two forms, a root
 * class map and a subclass map, which share the column setup in FileSystemMapUtility.
 * KnownMapUtility.UseUnionSubclassForInheritanceMapping picks the form, and each constructor
 * asserts the flag value it needs.
 */
using System.Linq.Expressions;
using FluentNHibernate.Mapping;
using NHibernate.Type;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.FileSystem.Hibernate;

class FileSystemMapUtility
{
    public static void Map(ClasslikeMapBase<EntityFileSystem> classMap)
    {
        classMap.Map(m => m.Path).Length(755);
        classMap.Map(m => m.Directory).Length(500);
        classMap.Map(m => m.LastWriteAtUtc).CustomType<UtcDateTimeType>();
        classMap.Map(m => m.LastAccessAtUtc).CustomType<UtcDateTimeType>();
        classMap.Map(m => m.Name).Length(255);
        classMap.Map(m => m.Extension).Length(50);
        classMap.Map(m => m.Size);
        classMap.Map(m => m.Status).Length(10);
        // Stores the file type as an integer column.
        classMap.Map(m => m.FileType).CustomType<int>();
        classMap.Map( m=> m.SourceId ).Length(35);
    }
  
}

internal class FileSystemSubclassMap : ClassMap<EntityFileSystem>
{
    public FileSystemSubclassMap()
    {
        Assertion.Assert(!KnownMapUtility.UseUnionSubclassForInheritanceMapping);

        Not.LazyLoad();
        Table("tz_FileSystem");
        FileSystemMapUtility.Map(this);
        // Only this root form adds the id and version columns from KnownMapUtility.
        KnownMapUtility.Map(this);
    }
}

internal class FileSystemSubclassMap2 : SubclassMap<EntityFileSystem>
{
    public FileSystemSubclassMap2()
    {
        Assertion.Assert(KnownMapUtility.UseUnionSubclassForInheritanceMapping);

        Not.LazyLoad();
        Table("tz_FileSystem");
        FileSystemMapUtility.Map(this);
    }
}

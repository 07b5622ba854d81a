/*
 * Maps TextSpanEmbedding to the tz_AI_TextSpanEmbedding table with eager loading, fixed column
 * lengths, and indexes on KnowledgeId and SourceId.
 */
using System;

namespace VeltaZa.Backend.AI.Semantic;

internal class TextSpanEmbeddingMap : FluentNHibernate.Mapping.ClassMap<TextSpanEmbedding>
{
    public TextSpanEmbeddingMap()
    {
        Not.LazyLoad();

        Table("tz_AI_TextSpanEmbedding");

        Id(m => m.Id)
            .Length(45);

        Map(m => m.Path)
            .Length(755);

        Map(m => m.Sequence);

        Map(m => m.FileSystemExtension)
            .Length(50)
            .Column("FileSystem_Extension");

        Map(m => m.KnowledgeId)
            .Length(40)
            .Index("KnowledgeId");

        Map(m => m.SourceId)
            .Length(45)
            .Index("Collection");

        Map(m => m.Text)
            .Length(520);

        // The embedding is stored in a database column of SQL type vector, with
        // ExternalEmbeddingVectorType converting between it and the property.
        Map(m => m.Vector)
            .CustomSqlType("vector")
            .CustomType<ExternalEmbeddingVectorType>();
    }
}

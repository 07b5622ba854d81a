/*
 * Stores one indexed directory on a volume, together with its index versions, option groups,
 * status and credentials, in the table tz_FileSystemSource. FileSystemSourceMap is the
 * FluentNHibernate mapping for it. Each option group is mapped as a component, so its values
 * become prefixed columns in the same row and no table is joined. Volume is the only property that
 * the map leaves out.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Text.Json;
using FluentNHibernate.Mapping;
using NHibernate.Type;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("Id={" + nameof(Id) + "},Directory={" + nameof(Directory) + "}")]
[PersistentEntity]
internal partial class FileSystemSource : IEntity, IHasCreationTime
{
    /// <summary>
    /// The table's identifier column, mapped by Id(m =&gt; m.Id) in FileSystemSourceMap.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    ///     VolumeId
    /// </summary>
    [Required]
    public string VolumeId { get; set; }

    /// <summary>
    ///     数据目录
    /// </summary>
    [Required]
    public string Directory { get; set; }

    /// <summary>
    ///     文件索引类型
    /// </summary>
    public FileSemanticIndexHeat IndexType { get; set; }

    /// <summary>
    ///     索引算法版本
    /// </summary>
    public int IndexVersion { get; set; }

    /// <summary>
    ///     语义索引版本
    /// </summary>
    public int SemanticIndexVersion { get; set; }

    /// <summary>
    ///     Index 时使用的选项
    /// </summary>
    public IndexingContext IndexingOptions { get; set; }

    /// <summary>
    ///     从 File 文件解析内容时的解析方式
    /// </summary>
    public DocumentConfiguration ContentResolveOptions { get; set; }

    /// <summary>
    ///     工作状态
    /// </summary>
    public FileSystemSourceStatus Status { get; set; }

    /// <summary>
    ///     云资料获取凭证
    /// </summary>
    public Credential Credential { get; set; }

    /// <summary>
    ///     VolumeType
    /// </summary>
    public VolumeKind? VolumeType { get; set; }

    /// <summary>
    ///     所在卷（未建索引的卷列出时带上，不入库）
    /// </summary>
    public VolumeInfo Volume { get; set; }

    /// <summary>
    ///     最近的状态文本
    /// </summary>
    public string StatusText { get; set; }

    /// <summary>
    ///     运行时综合状态
    /// </summary>
    public SyncRuntimeState RuntimeState { get; set; } = SyncRuntimeState.CreateStopped();

    /// <summary>
    ///     创建时间
    /// </summary>
    public DateTime CreatedAtUtc { get; set; }

    /// <summary>
    ///     更改时间
    /// </summary>
    public DateTime ModifiedAtUtc { get; set; } = DateTimeV.MinUtc;

    /// <summary>
    /// Takes the creation time from the caller's server clock and passes the property name to each
    /// helper call. ModifiedAtUtc is passed back through EnsureValid rather than being set to the
    /// creation time, so it keeps its own value, starting from DateTimeV.MinUtc.
    /// </summary>
    public void SetCreationTime(DateTime serverTimeUtc)
    {
        CreatedAtUtc = serverTimeUtc.NotDefaultOrThrow(nameof(CreatedAtUtc));
        ModifiedAtUtc = ModifiedAtUtc.EnsureValid(nameof(ModifiedAtUtc));
    }
}

internal class FileSystemSourceMap : ClassMap<FileSystemSource>
{
    public FileSystemSourceMap()
    {
        // Turns off lazy proxies for this class, so sessions return real FileSystemSource
        // instances rather than proxy subclasses.
        Not.LazyLoad();

        Table("tz_FileSystemSource");

        Id(m => m.Id);
        Map(m => m.VolumeId);
        Map(m => m.Directory);
        // 时间: FluentNHibernate 不屏蔽掉 CustomType 将报错
        Map(m => m.CreatedAtUtc).CustomType<UtcDateTimeType>();
        // UtcDateTimeType marks loaded DateTime values as UTC. The CreatedAtUtc and ModifiedAtUtc
        // names rely on that.
        Map(m => m.ModifiedAtUtc).CustomType<UtcDateTimeType>();
        // CustomType<int> stores the enum's numeric value. Renumbering enum members would change
        // the meaning of rows already stored.
        Map(m => m.IndexType).CustomType<int>();
        Map(m => m.IndexVersion);
        Map(m => m.SemanticIndexVersion);
        Map(m => m.Status);
        Map(m => m.StatusText);
        // RuntimeState is flattened into RuntimeState_ columns. In NHibernate, a component whose
        // columns are all null loads as null, which replaces the CreateStopped() default set by
        // the initializer.
        Component(m => m.RuntimeState, b =>
        {
            b.Map(x => x.Status)
                .Column("RuntimeState_Status")
                .CustomType<int>();

            b.Map(x => x.StatusCode)
                .Column("RuntimeState_StatusCode");

            // Gives the schema a 1000-character length for this column.
            b.Map(x => x.StatusText)
                .Column("RuntimeState_StatusText")
                .Length(1000);

            b.Map(x => x.UpdatedAt)
                .Column("RuntimeState_UpdatedAt")
                .CustomType<UtcDateTimeType>();
        });

        // VolumeType is nullable, so its column may be empty. Volume is not mapped, which matches
        // its comment saying it is not stored.
        Map(m => m.VolumeType);

        // Both indexing options are stored as integers, with the same renumbering rule as
        // IndexType.
        Component(m => m.IndexingOptions, m =>
        {
            m.Map(x => x.AnalyzeLevel)
                .Column("IndexingOptions_AnalyzeLevel")
                .CustomType<int>();

            m.Map(x => x.SpacePrefer)
                .Column("IndexingOptions_SpacePrefer")
                .CustomType<int>();
        });

        Component(x => x.ContentResolveOptions, m =>
        {
            m.Map(x => x.UseOcr)
                .Column("ContentResolveOptions_UseOcr");

            m.Map(x => x.ExtractArchiveInnerFileName)
                .Column("ContentResolveOptions_ExtractArchiveInnerFileName");

            m.Map(x => x.ExtractArchiveInnerFileContent)
                .Column("ContentResolveOptions_ExtractArchiveInnerFileContent");

            // Nested components add a second prefix, for example
            // ContentResolveOptions_TextLengthFilter_SkipGreaterThan.
            m.Component(x => x.TextLengthFilter, x =>
            {
                x.Map(x => x.SkipGreaterThan)
                    .Column("ContentResolveOptions_TextLengthFilter_SkipGreaterThan");

                x.Map(x => x.TruncateGreaterThan)
                    .Column("ContentResolveOptions_TextLengthFilter_TruncateGreaterThan");
            });

            m.Component(x => x.FileSizeFilter, x => x.Map(x => x.SkipGreaterThan)
                .Column("ContentResolveOptions_FileSizeFilter_SkipGreaterThan"));

            m.Component(x => x.ImageRecognition, x =>
            {
                // JSON 转换器
                JsonSerializerOptions o = new()
                {
                    Converters = { new ImageClassificationTypeJsonConverter() }
                };
                // The converter options are given to the JsonV<ImageClassificationType[]> type
                // itself, not to one column. The call sits in the map's constructor, so it runs
                // when the mapping is built, before any ModelTypes value is read or written.
                JsonV<ImageClassificationType[]>.UseOptions(o);

                x.Map(x => x.Enabled)
                    .Column("ContentResolveOptions_ImageRecognition_Enabled");

                x.Map(x => x.Threshold)
                    .Column("ContentResolveOptions_ImageRecognition_Threshold");

                // Stores the whole ModelTypes array as JSON in one column, using the custom type
                // configured just above.
                x.Map(x => x.ModelTypes)
                    .Column("ContentResolveOptions_ImageRecognition_ModelTypes")
                    .CustomType<JsonV<ImageClassificationType[]>>();
            });

            m.Component(x => x.FaceRecognition, x =>
            {
                // JSON 转换器
                JsonSerializerOptions o = new()
                {
                    Converters = { new ImageClassificationTypeJsonConverter() }
                };
                // Repeats the same options for the face-recognition ModelTypes column, which uses
                // the same JsonV type.
                JsonV<ImageClassificationType[]>.UseOptions(o);

                x.Map(x => x.Enabled)
                    .Column("ContentResolveOptions_FaceRecognition_Enabled");

                x.Map(x => x.DetectionThreshold)
                    .Column("ContentResolveOptions_FaceRecognition_DetectionThreshold");

                x.Map(x => x.ModelTypes)
                    .Column("ContentResolveOptions_FaceRecognition_ModelTypes")
                    .CustomType<JsonV<ImageClassificationType[]>>();
            });

            // Three FileSemantic values become ContentResolveOptions_FileSemantic_ columns.
            m.Component(x => x.FileSemantic, x =>
            {
                x.Map(x => x.Enabled)
                    .Column("ContentResolveOptions_FileSemantic_Enabled");

                x.Map(x => x.Name)
                    .Column("ContentResolveOptions_FileSemantic_Name");

                x.Map(x => x.Content)
                    .Column("ContentResolveOptions_FileSemantic_Content");
            });
        });

        // The username and password are stored as columns in the same row as the source.
        Component(m => m.Credential, m =>
        {
            m.Map(x => x.Username).Column("Credential_Username");
            m.Map(x => x.Password).Column("Credential_Password");
        });
    }
}

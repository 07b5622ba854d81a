using System.Globalization;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// The face side of the index setup and of the change processor: each picture (a file row of tz_FileSystem) of a source
/// with face recognition on goes through the face predictor of the source's model; each face found (at or above the
/// source's detection threshold) becomes a row of tz_AI_FaceObservation (box, scores, embedding) and joins the face of
/// tz_AI_Face whose representative embedding is nearest by cosine distance within <see cref="MaxFaceDistance" />, else
/// starts a new face (this observation its representative). The observations of a file that left tz_FileSystem (deleted,
/// renamed, changed) go, and the faces are recounted; a face left with no observation and no person goes too.
/// </summary>
internal class FaceIndexingProcessor(IEnumerable<IFacePredictorProvider> providers, ISessionFactory sessionFactory, ILogger<FaceIndexingProcessor> logger)
{
    /// <summary>The largest cosine distance between an observation's embedding and a face's representative one it joins.</summary>
    public const double MaxFaceDistance = 0.4;

    private static readonly HashSet<string> PictureExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp", ".tif", ".tiff"
    };

    private readonly HashSet<IFacePredictorProvider> _initialized = new();

    /// <summary>Finds the faces of the source's pictures (after its setup wrote them into tz_FileSystem).</summary>
    public async Task IndexSourceAsync(FileSystemSource source, CancellationToken cancellationToken)
    {
        await RemoveSourceAsync(source.Id);
        await IndexFilesAsync(source, null, cancellationToken);
    }

    /// <summary>Applies changes (after tz_FileSystem took them): observations of files no longer there go, what is there now is read.</summary>
    public async Task ApplyAsync(IReadOnlyList<FileSystemChangeItem> changes)
    {
        var removed = 0;
        foreach (var change in changes.Where(x => x.Entry != null))
        {
            removed += await ExecuteAsync("""
                delete from "tz_AI_FaceObservation" o
                where o."SourceId" = :sourceId and not exists (select 1 from "tz_FileSystem" f where f."Id" = o."FileId")
                """, change.Entry.Id);
            var path = change.Context == FileSystemChangeType.Renamed ? change.Name : change.Context == FileSystemChangeType.Deleted ? null : change.Key;
            if (path != null)
            {
                await IndexFilesAsync(change.Entry, path, CancellationToken.None);
            }
        }

        if (removed > 0)
        {
            await RecountFacesAsync();
        }
    }

    /// <summary>The observations of a removed source go.</summary>
    public async Task RemoveSourceAsync(string sourceId)
    {
        if (await ExecuteAsync("delete from \"tz_AI_FaceObservation\" where \"SourceId\" = :sourceId", sourceId) > 0)
        {
            await RecountFacesAsync();
        }
    }

    private async Task IndexFilesAsync(FileSystemSource source, string path, CancellationToken cancellationToken)
    {
        var options = source.ContentResolveOptions?.FaceRecognition;
        if (options is not { Enabled: true })
        {
            return;
        }

        var predictor = CreatePredictor(options.ModelTypes?.FirstOrDefault());
        if (predictor == null)
        {
            logger.LogWarning("No face model for source {SourceId}: {ModelTypes}", source.Id, string.Join(", ", options.ModelTypes ?? []));
            return;
        }

        foreach (var (fileId, filePath) in ReadFiles(source.Id, path))
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                await ExecuteAsync("delete from \"tz_AI_FaceObservation\" where \"FileId\" = :fileId", null, fileId);
                using var result = await predictor.PredictAsync(filePath);
                var index = 0;
                foreach (var face in result.Faces.Where(face => face.DetectionScore >= (options.DetectionThreshold ?? 0)))
                {
                    await AddObservationAsync(source.Id, fileId, index++, face);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Face recognition of '{Path}' failed: {Message}", filePath, ex.Message);
            }
        }

        await RecountFacesAsync();
    }

    // the predictor of the source's model (its extension is the provider's namespace, as model-defs names it); the first model when none is named
    private IFacePredictor CreatePredictor(FaceModelType model)
    {
        foreach (var provider in providers)
        {
            var extension = provider.GetType().Namespace ?? provider.GetType().Assembly.GetName().Name;
            if (model != null && !string.IsNullOrEmpty(model.Extension) && model.Extension != extension)
            {
                continue;
            }

            var definition = provider.GetDefinitions().FirstOrDefault(x => model == null || x.ModelName.Name == model.ModelType);
            if (definition == null)
            {
                continue;
            }

            lock (_initialized)
            {
                if (_initialized.Add(provider))
                {
                    provider.Init(new FaceRecognitionPredictorOptions(null));
                }
            }

            return provider.CreatePredictor(definition.ModelName);
        }

        return null;
    }

    private async Task AddObservationAsync(string sourceId, string fileId, int index, DetectedFace face)
    {
        var observationId = Guid.NewGuid().ToString("N");
        var embedding = face.Embedding == null ? null : "[" + string.Join(",", face.Embedding.Select(x => x.ToString("R", CultureInfo.InvariantCulture))) + "]";
        using var session = sessionFactory.OpenStatelessSession();
        using var transaction = session.BeginTransaction();
        string faceId = null;
        if (embedding != null)
        {
            var nearest = await session.CreateSQLQuery("""
                    select "Id", "RepresentativeEmbedding" <=> cast(:embedding as vector) from "tz_AI_Face"
                    where "RepresentativeEmbedding" is not null order by 2 limit 1
                    """)
                .SetParameter("embedding", embedding)
                .ListAsync<object[]>();
            faceId = nearest.Count == 1 && Convert.ToDouble(nearest[0][1]) <= MaxFaceDistance ? (string)nearest[0][0] : null;
            if (faceId == null)
            {
                faceId = Guid.NewGuid().ToString("N");
                await session.CreateSQLQuery("""
                        insert into "tz_AI_Face" ("Id", "RepresentativeObservationId", "RepresentativeEmbedding", "ObservationCount")
                        values (:id, :observationId, cast(:embedding as vector), 1)
                        """)
                    .SetParameter("id", faceId).SetParameter("observationId", observationId).SetParameter("embedding", embedding)
                    .ExecuteUpdateAsync();
            }
        }

        await session.CreateSQLQuery("""
                insert into "tz_AI_FaceObservation" ("Id", "FileId", "SourceId", "FaceId", "ObservationIndex", "DetectionScore", "QualityScore",
                                                    "Embedding", "BoxX", "BoxY", "BoxWidth", "BoxHeight")
                values (:id, :fileId, :sourceId, :faceId, :index, :detectionScore, :qualityScore, cast(:embedding as vector), :x, :y, :width, :height)
                """)
            .SetParameter("id", observationId).SetParameter("fileId", fileId).SetParameter("sourceId", sourceId)
            .SetParameter("faceId", faceId, NHibernateUtil.String).SetParameter("index", index)
            .SetParameter("detectionScore", face.DetectionScore).SetParameter("qualityScore", face.QualityScore, NHibernateUtil.Single)
            .SetParameter("embedding", embedding, NHibernateUtil.String)
            .SetParameter("x", face.BoundingBox.X).SetParameter("y", face.BoundingBox.Y)
            .SetParameter("width", face.BoundingBox.Width).SetParameter("height", face.BoundingBox.Height)
            .ExecuteUpdateAsync();
        await transaction.CommitAsync();
    }

    // each face's observation count and representative from its observations; a face with none and no person goes
    private async Task RecountFacesAsync()
    {
        await ExecuteAsync("""
            update "tz_AI_Face" f set
                "ObservationCount" = (select count(*) from "tz_AI_FaceObservation" o where o."FaceId" = f."Id"),
                "RepresentativeObservationId" = coalesce(
                    (select r."Id" from "tz_AI_FaceObservation" r where r."Id" = f."RepresentativeObservationId" and r."FaceId" = f."Id"),
                    (select min(o."Id") from "tz_AI_FaceObservation" o where o."FaceId" = f."Id"));
            delete from "tz_AI_Face" f where f."ObservationCount" = 0
                and not exists (select 1 from "tz_AI_PeopleFace" p where p."FaceId" = f."Id");
            """, null);
    }

    private async Task<int> ExecuteAsync(string sql, string sourceId, string fileId = null)
    {
        using var session = sessionFactory.OpenStatelessSession();
        var query = session.CreateSQLQuery(sql);
        if (sourceId != null)
        {
            query.SetParameter("sourceId", sourceId);
        }

        if (fileId != null)
        {
            query.SetParameter("fileId", fileId);
        }

        return await query.ExecuteUpdateAsync();
    }

    // the picture rows of the source's files (at the path and under it when one is given)
    private List<(string Id, string Path)> ReadFiles(string sourceId, string path)
    {
        using var session = sessionFactory.OpenStatelessSession();
        var query = session.CreateSQLQuery("select \"Id\", \"Path\" from \"tz_FileSystem\" where \"SourceId\" = :sourceId and \"Extension\" is not null"
                                           + (path == null ? "" : " and (\"Path\" = :path or starts_with(\"Path\", :prefix))"))
            .SetParameter("sourceId", sourceId);
        if (path != null)
        {
            query.SetParameter("path", path).SetParameter("prefix", path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        return query.List<object[]>().Select(row => ((string)row[0], (string)row[1]))
            .Where(file => PictureExtensions.Contains(Path.GetExtension(file.Item2)) && File.Exists(file.Item2)).ToList();
    }
}

using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using VeltaZa.AI.FaceRecognition.Predictor.API;

namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// Face recognition (<c>api/app/face-recognition/*</c>): the face models of the face predictor extensions, the faces
/// found so far and the faces seen in one file.
/// </summary>
internal class FaceRecognitionAppService : ApplicationServiceBase
{
    private readonly IEnumerable<IFacePredictorProvider> _providers;

    public FaceRecognitionAppService(IServiceProvider serviceProvider, IEnumerable<IFacePredictorProvider> providers)
        : base(serviceProvider)
    {
        _providers = providers;
    }

    /// <summary>
    /// The models of every face predictor extension; the extension is named by its namespace (its assembly's name when
    /// it is loaded from the extension folder).
    /// </summary>
    public FaceModelDefinitionDto[] GetModelDefs()
    {
        return _providers
            .SelectMany(provider => provider.GetDefinitions().Select(definition => new FaceModelDefinitionDto
            {
                Extension = provider.GetType().Namespace ?? provider.GetType().Assembly.GetName().Name!,
                ModelType = definition.ModelName,
                DisplayName = definition.DisplayName,
                Description = definition.Description,
                HelpLink = definition.HelpLink
            }))
            .ToArray();
    }

    /// <summary>
    /// The faces found so far, each with the name of its person if one is known.
    /// </summary>
    public async Task<FaceDto[]> GetFaces()
    {
        using var session = OpenSession();
        var rows = await session.CreateSQLQuery("""
                select f."Id", p."Name", p."Id" as "PeopleId", f."RepresentativeObservationId", f."ObservationCount"
                from "tz_AI_Face" f
                left join "tz_AI_PeopleFace" pf on pf."FaceId" = f."Id"
                left join "tz_AI_People" p on p."Id" = pf."PeopleId"
                order by f."ObservationCount" desc, f."CreatedAtUtc", f."Id"
                """)
            .ListAsync<object[]>();
        return rows
            .GroupBy(row => (string)row[0])
            .Select(group => group.First())
            .Select(row => new FaceDto
            {
                Id = (string)row[0],
                DisplayName = row[1] as string,
                PeopleId = row[2] as string,
                RepresentativeObservationId = row[3] as string,
                ObservationCount = Convert.ToInt32(row[4])
            })
            .ToArray();
    }

    /// <summary>
    /// The faces seen in the file <paramref name="fileId" />, in the order they were observed.
    /// </summary>
    public async Task<FileVisualSubjectsDto> GetFileVisualSubjects(string fileId)
    {
        using var session = OpenSession();
        var rows = await session.CreateSQLQuery("""
                select o."Id", o."FaceId", p."Name", o."ObservationIndex", o."DetectionScore", o."QualityScore",
                       o."BoxX", o."BoxY", o."BoxWidth", o."BoxHeight"
                from "tz_AI_FaceObservation" o
                left join "tz_AI_PeopleFace" pf on pf."FaceId" = o."FaceId"
                left join "tz_AI_People" p on p."Id" = pf."PeopleId"
                where o."FileId" = :fileId
                order by o."ObservationIndex"
                """)
            .SetParameter("fileId", fileId)
            .ListAsync<object[]>();
        return new FileVisualSubjectsDto
        {
            FileId = fileId,
            Faces = rows
                .GroupBy(row => (string)row[0])
                .Select(group => group.First())
                .Select(row => new FaceObservationDto
                {
                    Id = row[1] as string ?? (string)row[0],
                    ObservationId = (string)row[0],
                    FaceId = row[1] as string,
                    DisplayName = row[2] as string,
                    ObservationIndex = Convert.ToInt32(row[3]),
                    DetectionScore = Convert.ToSingle(row[4]),
                    QualityScore = row[5] == null ? null : Convert.ToSingle(row[5]),
                    BoxX = Convert.ToSingle(row[6]),
                    BoxY = Convert.ToSingle(row[7]),
                    BoxWidth = Convert.ToSingle(row[8]),
                    BoxHeight = Convert.ToSingle(row[9])
                })
                .ToArray()
        };
    }

    private IStatelessSession OpenSession()
    {
        return GetServiceProvider().GetRequiredService<ISessionFactory>().OpenStatelessSession();
    }
}

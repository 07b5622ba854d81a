using NHibernate;
using Pgvector;
using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// The embeddings stored in the text span table (<c>tz_AI_TextSpanEmbedding</c>).
/// </summary>
internal class TextSpanEmbeddingStore(ISessionFactory sessionFactory) : IEmbeddingStore<ISemanticElement>
{
    public async Task<float[]> GetVectorAsync(ISemanticElement element)
    {
        using var session = sessionFactory.OpenStatelessSession();
        await using var command = session.Connection.CreateCommand();
        command.CommandText = "select \"Vector\" from \"tz_AI_TextSpanEmbedding\" where \"Id\" = @id and \"Text\" = @text and \"Vector\" is not null";
        var id = command.CreateParameter();
        id.ParameterName = "id";
        id.Value = element.Id;
        command.Parameters.Add(id);
        var text = command.CreateParameter();
        text.ParameterName = "text";
        text.Value = element.Text;
        command.Parameters.Add(text);
        var value = await command.ExecuteScalarAsync();
        return value is Vector vector ? vector.ToArray() : null;
    }
}

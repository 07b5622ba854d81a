/*
 * A pre-processing step that walks the ask context's history, parses each message into a semantic
 * query through the injected parser, and stores every non-null result on the context.
 */
namespace VeltaZa.Backend.AI.Semantic;

public class SemanticQueryPreProcessor : PreProcessorBase
{
    private readonly ISemanticQueryParser _queryParser;

    public SemanticQueryPreProcessor(ISemanticQueryParser queryParser)
    {
        _queryParser = queryParser;
    }

    public async ValueTask<SemanticQuery> Parse(ChatMessage message)
    {
        // The message contents are passed to the parser with a null second argument.
        return await _queryParser.Parse(message.GetContents(), null);
    }

    public override async ValueTask Process(AskContext context)
    {
        var history = context.GetHistory();
        foreach (var entry in history.GetMessages())
        {
            var query = await Parse(entry.GetValue());
            // A null parse is skipped; SetSemanticQuery runs once for each non-null result, in
            // history order.
            if (query != null)
            {
                SemanticQueryContextExtensions.SetSemanticQuery(context, query);
            }
        }
    }
}

/*
 * Document processor that walks every component schema of the generated OpenAPI document and
 * selects those marked as enumerations.
 */
using NSwag.Generation.Processors.Contexts;
using NSwag.Generation.Processors;

class EnumSchemaProcessor : IDocumentProcessor
{
    #region Method

    public void Process(DocumentProcessorContext context)
    {
        foreach (var schema in context.Document.Components.Schemas.Values)
            if (schema.IsEnumeration)
            {
            }
    }

    #endregion
}

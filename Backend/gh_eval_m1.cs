/*
 * Sets up NSwag OpenAPI documentation: one method configures the document generator in the service
 * collection, and the other adds middleware that serves the JSON document and the Swagger UI, so
 * AddSwaggerDocumentation must run during service registration before UseSwaggerDocumentation is
 * called on the pipeline.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using NJsonSchema.Generation.TypeMappers;
using NSwag.Generation.AspNetCore;
using NSwag;

static class SwaggerExtensions
{
    #region Extension-Action(SwaggerDocument)

    public static IServiceCollection AddSwaggerDocumentation(this IServiceCollection services)
    {
        services.AddSwaggerDocument(settings => {
            settings.Title                                                      = "DrasaTec API";
            settings.UseControllerSummaryAsTagDescription                       = true;
            settings.SchemaSettings.UseXmlDocumentation                         = true;//解析注释到jsonschema（主要在参数上）
            // Each of these two types appears in the schema as a string of binary format rather
            // than as an object.
            settings.SchemaSettings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(gh_eval_abi), (schema) => {
                schema.Type   = NJsonSchema.JsonObjectType.String;
                schema.Format = "binary";
            }));
            settings.SchemaSettings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(gh_eval_abh), (schema) => {
                schema.Type   = NJsonSchema.JsonObjectType.String;
                schema.Format = "binary";
            }));
        });
        // Returns the same collection so registrations can be chained.
        return services;
    }

    public static void UseSwaggerDocumentation(this IApplicationBuilder app)
    {
        app.UseOpenApi();
        app.UseSwaggerUi();
    }

    #endregion
}

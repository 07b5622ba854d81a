/*
 * Supplies a binder for any model type whose metadata has bindable properties, wrapping the binder
 * the framework would otherwise create for that type. An async-local set of types being resolved
 * stops the nested CreateBinder call for the same type from coming back into this provider, so
 * that call falls through to the other providers.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Priravio.AspNetCore.ModelBinding;


internal sealed class PaginationModelBinderProvider : IModelBinderProvider
{

    /// <summary>
    /// The set is kept per async flow and is reset to null once the last scope ends.
    /// </summary>
    static readonly AsyncLocal<HashSet<Type>?> visitedModelTypes = new();
    readonly ConcurrentCache<Type, ModelTypeMetadata> metadataCache = new();

    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        if (context is null) throw new ArgumentNullException(nameof(context));

        var modelType = context.Metadata.ModelType;

        var metadata = GetOrCreateMetadataForModelType(modelType);

        if (!metadata.HasProperties) return null;

        // This is true during the nested CreateBinder call below. Returning null there hands the
        // type to the remaining providers instead of recursing.
        if (IsVisited(modelType)) return null;

        using var visitedModelTypeScope = IncludeCurrentModelType(modelType);

        var binder = context.CreateBinder(context.Metadata, context.BindingInfo);
        
        return new PaginationDefectiveModelBinder(binder, metadata, GetOrCreateMetadataForModelType);
    }

    private ModelTypeMetadata GetOrCreateMetadataForModelType(Type modelType)
        => metadataCache.GetOrAdd(modelType, ModelTypeMetadata.Create);

    private static bool IsVisited(Type modelType)
        => visitedModelTypes.Value?.Contains(modelType) is true;


    private static VisitedModelTypeScope IncludeCurrentModelType(Type index) => new(index);

    private readonly struct VisitedModelTypeScope : IDisposable
    {
        private readonly Type type;

        public VisitedModelTypeScope(Type type)
        {
            this.type = type;

            (visitedModelTypes.Value ??= new()).Add(type);
        }

        public void Dispose()
        {
            var types = visitedModelTypes.Value;

            if (types is null) return;

            types.Remove(type);

            if (types.Count == 0) visitedModelTypes.Value = default;
        }
    }


}

/*
 * Turns request values into an IPagination. The binder looks first for skip-style keys, then for
 * page-style keys, and builds the matching pagination object. The exact-type provider hands that
 * binder out only for one configured type. Keys are prefixed with the model name when there is
 * one.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Priravio.Collections.Pagination;
using System.Diagnostics.CodeAnalysis;

namespace Priravio.AspNetCore.ModelBinding;

/// <summary>
/// Provides a fixed model binder for one exact model type.
/// </summary>
internal class ExactTypeModelBinderProvider : IModelBinderProvider
{
    private readonly IModelBinder binder;
    private readonly Type modelType;

    public ExactTypeModelBinderProvider(IModelBinder binder, Type modelType)
    {
        this.binder = binder;
        this.modelType = modelType;
    }

    /// <inheritdoc/>
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        // Type objects are compared for equality, so a type that derives from or implements
        // modelType does not get the binder. Returning default lets the next provider be tried.
        return context.Metadata.ModelType == modelType
            ? binder
            : default;
    }
}

/// <summary>
/// IModelBinder for Pagination.
/// </summary>
internal sealed class PaginationModelBinder : IModelBinder
{
    /// <summary>
    /// The <see cref="IPagination"/> type.
    /// </summary>
    public static readonly Type PaginationType = typeof(IPagination);

    /// <summary>
    /// Attempts to bind a model.
    /// </summary>
    /// <param name="bindingContext">The <see cref="ModelBindingContext" />.</param>
    /// <returns>A <see cref="Task" /> which will complete when the model binding process completes.</returns>
    public Task BindModelAsync(ModelBindingContext bindingContext)
    {
        var modelName = bindingContext.ModelName;
        var valueProvider = bindingContext.ValueProvider;
        
        var pagination = tryGetPagination(modelName, valueProvider);
        
        // When neither key set is present, a model error is recorded under the model name. The
        // result is still set with whatever was found, which in that case is null.
        if (pagination is null)
        {
            bindingContext.ModelState.AddModelError(modelName, "Can not determine how to create Pagination object");
        }

        bindingContext.Result = ModelBindingResult.Success(pagination);

        return Task.CompletedTask;
    }

    static IPagination? tryGetPagination(string modelName, IValueProvider valueProvider)
    {
        // Skip-based keys win, so a request carrying both skipCount and page is bound as
        // skip-based.
        if (tryGetSkipBasedPagination(out var skipAndTake, modelName, valueProvider))
        {
            return skipAndTake;
        }

        if (tryGetPageBasedPagination(out var pagination, modelName, valueProvider))
        {
            return pagination;
        }

        return null;
    }

    /// <summary>
    /// For modelName "filter" and name "page" this gives "filter.page". With an empty or null model
    /// name, the bare "page" is used.
    /// </summary>
    static string getKey(string modelName, string name)
        => string.IsNullOrEmpty(modelName)
               ? name
               : modelName + "." + name;

    static bool tryGetPageBasedPagination([NotNullWhen(true)] out PageBasedPagination? page, string modelName, IValueProvider valueProvider)
    {
        // "page" is tried before "pageNumber", so if both are sent the value under "page" is used.
        // pageSize is optional here: its TryGet result is ignored, and whatever it leaves in
        // pageSize is passed on.
        if (valueProvider.TryGet(getKey(modelName, "page"), out int pageNumber)
            || valueProvider.TryGet(getKey(modelName, "pageNumber"), out pageNumber))
        {
            valueProvider.TryGet(getKey(modelName, "pageSize"), out int pageSize);

            page = new PageBasedPagination(pageNumber, pageSize, 1000);

            return true;
        }

        page = default;

        return false;
    }

    static bool tryGetSkipBasedPagination([NotNullWhen(true)] out SkipBasedPagination? skipCount, string modelName, IValueProvider valueProvider)
    {
        if (valueProvider.TryGet(getKey(modelName, "skipCount"), out int skip))
        {
            // takeCount is likewise optional, and only skipCount decides whether this shape
            // applies.
            valueProvider.TryGet(getKey(modelName, "takeCount"), out int take);

            skipCount = new SkipBasedPagination(skip, take, 1000);

            return true;
        }
        
        skipCount = default;

        return false;
    }
}

using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.AspNetCore.ModelBinding;

/// <summary>
/// Binds a model with the binder MVC chose for it, then fills the properties that binder leaves out: those marked
/// <see cref="BindablePropertyAttribute"/>. A pagination property is bound by <see cref="PaginationModelBinder"/> under
/// the property's name; any other such property gets its own bindable properties filled the same way.
/// </summary>
internal sealed class PaginationDefectiveModelBinder : IModelBinder
{
    private readonly IModelBinder binder;
    private readonly ModelTypeMetadata metadata;
    private readonly Func<Type, ModelTypeMetadata> metadataProvider;

    public PaginationDefectiveModelBinder(IModelBinder binder, ModelTypeMetadata metadata, Func<Type, ModelTypeMetadata> metadataProvider)
    {
        this.binder = binder;
        this.metadata = metadata;
        this.metadataProvider = metadataProvider;
    }

    public async Task BindModelAsync(ModelBindingContext bindingContext)
    {
        await binder.BindModelAsync(bindingContext);

        var result = bindingContext.Result;
        if (!result.IsModelSet || result.Model is null) return;

        await BindPropertiesAsync(bindingContext, bindingContext.ModelName, result.Model, metadata);

        bindingContext.Result = result;
    }

    private async Task BindPropertiesAsync(ModelBindingContext bindingContext, string modelName, object model, ModelTypeMetadata modelMetadata)
    {
        foreach (var property in modelMetadata.Properties)
        {
            var propertyName = ModelNames.CreatePropertyModelName(modelName, property.Property.Name);

            if (PaginationModelBinder.PaginationType.IsAssignableFrom(property.Property.PropertyType))
            {
                var propertyMetadata = bindingContext.HttpContext.RequestServices.GetRequiredService<IModelMetadataProvider>()
                    .GetMetadataForProperty(model.GetType(), property.Property.Name);
                using (bindingContext.EnterNestedScope(propertyMetadata, property.Property.Name, propertyName, null))
                {
                    await new PaginationModelBinder().BindModelAsync(bindingContext);
                    if (bindingContext.Result.IsModelSet && bindingContext.Result.Model is not null)
                        property.Property.SetValue(model, bindingContext.Result.Model);
                }

                continue;
            }

            var value = property.Property.GetValue(model);
            if (value is null) continue;

            var valueMetadata = metadataProvider(value.GetType());
            if (valueMetadata.HasProperties)
                await BindPropertiesAsync(bindingContext, propertyName, value, valueMetadata);
        }
    }
}

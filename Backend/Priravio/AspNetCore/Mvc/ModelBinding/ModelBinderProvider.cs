/*
 * Hands one fixed model binder to MVC for exactly one model type, given at construction.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace Priravio.AspNetCore.Mvc.ModelBinding;

/// <summary>
/// IModelBinderProvider 的简单实现
/// </summary>
class ModelBinderProvider : IModelBinderProvider
{
    private IModelBinder _modelBinder;
    private Type _providerType;

    public ModelBinderProvider(IModelBinder modelBinder, Type providerType)
    {
        _modelBinder = modelBinder;
        _providerType = providerType;
    }

    public IModelBinder GetBinder(ModelBinderProviderContext context)
    {
        // Returning null lets MVC move on to the next provider for every other type.
        if (context.Metadata.ModelType != _providerType)
            return null;

        return _modelBinder;
    }
}

/*
 * Picks a model binder for action parameters that carry remote stream content. An exact
 * RemoteStreamContent or IRemoteStreamContent, or a type assignable to an enumerable of either,
 * gets a StreamContentModelBinder closed over that element type. Any other type gets null, so MVC
 * moves on to the next provider.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Priravio.AspNetCore{internal class StreamContentModelBinderProvider : IModelBinderProvider {
          public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var modelType = context.Metadata.ModelType;

            if (modelType == typeof(RemoteStreamContent))
            {
                return new StreamContentModelBinder<RemoteStreamContent>();
            }

            // A List<RemoteStreamContent> or an array passes here, and still gets the element-type
            // binder, not a collection binder.
            if (typeof(IEnumerable<RemoteStreamContent>).IsAssignableFrom(modelType))
            {
                return new StreamContentModelBinder<RemoteStreamContent>();
            }

            if (modelType == typeof(IRemoteStreamContent))
            {
                return new StreamContentModelBinder<IRemoteStreamContent>();
            }

            if (typeof(IEnumerable<IRemoteStreamContent>).IsAssignableFrom(modelType))
            {
                return new StreamContentModelBinder<IRemoteStreamContent>();
            }

            // Returning null means this provider does not bind the type.
            return null;
        }
    }}

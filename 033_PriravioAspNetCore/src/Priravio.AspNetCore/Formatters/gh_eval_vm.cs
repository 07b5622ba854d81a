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

            if (modelType == typeof(gh_eval_abi))
            {
                return new StreamContentModelBinder<gh_eval_abi>();
            }

            if (typeof(IEnumerable<gh_eval_abi>).IsAssignableFrom(modelType))
            {
                return new StreamContentModelBinder<gh_eval_abi>();
            }

            if (modelType == typeof(gh_eval_abh))
            {
                return new StreamContentModelBinder<gh_eval_abh>();
            }

            if (typeof(IEnumerable<gh_eval_abh>).IsAssignableFrom(modelType))
            {
                return new StreamContentModelBinder<gh_eval_abh>();
            }

            return null;
        }
    }}

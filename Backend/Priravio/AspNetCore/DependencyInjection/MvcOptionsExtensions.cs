/*
 * Registers model binders, metadata rules and an output formatter on MvcOptions through
 * AddDefaultConventions, which calls the helpers in a fixed order. Binder providers and the
 * formatter are inserted at index 0 so they run before the framework defaults. Because each insert
 * pushes earlier entries down, the provider added last is consulted first. Metadata providers are
 * appended instead: they bind the remote stream content types from form files and keep them out of
 * child validation.
 */
using Priravio.AspNetCore.ModelBinding;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;

namespace Priravio.AspNetCore.DependencyInjection
{
    static class MvcOptionsExtensions
    {
        public static void AddDefaultConventions(this global::Microsoft.AspNetCore.Mvc.MvcOptions
            options)
        {
            // Inserted before the helpers run, so the providers they insert later sit ahead of it;
            // the final order is stream provider, pagination provider, then this one.
            options.ModelBinderProviders.Insert(0, new ExactTypeModelBinderProvider(new PaginationModelBinder(), PaginationModelBinder.PaginationType));
            AddFileBinding(options);
            AddFileFormatting(options);
            AddCustomConventions(options);
        }

        static void AddFileBinding(global::Microsoft.AspNetCore.Mvc.MvcOptions options)
        {
            options.ModelBinderProviders.Insert(0, new PaginationModelBinderProvider());
            // The interface and the concrete type are both mapped, each alone and as IEnumerable,
            // so single-file and multi-file parameters both bind from FormFile.
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.BindingSourceMetadataProvider(typeof(IRemoteStreamContent), global::Microsoft.AspNetCore.Mvc.ModelBinding.BindingSource.FormFile));
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.BindingSourceMetadataProvider(typeof(global::System.Collections.Generic.IEnumerable<IRemoteStreamContent>), global::Microsoft.AspNetCore.Mvc.ModelBinding.BindingSource.FormFile));
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.BindingSourceMetadataProvider(typeof(RemoteStreamContent), global::Microsoft.AspNetCore.Mvc.ModelBinding.BindingSource.FormFile));
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.BindingSourceMetadataProvider(typeof(global::System.Collections.Generic.IEnumerable<RemoteStreamContent>), global::Microsoft.AspNetCore.Mvc.ModelBinding.BindingSource.FormFile));
        }

        static void AddFileFormatting(global::Microsoft.AspNetCore.Mvc.MvcOptions options)
        {
            options.OutputFormatters.Insert(0, new StreamContentOutputFormatter());
            options.ModelBinderProviders.Insert(0, new StreamContentModelBinderProvider());
            // Keeps the validator from walking into the stream object's members.
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.SuppressChildValidationMetadataProvider(typeof(IRemoteStreamContent)));
            options.ModelMetadataDetailsProviders.Add(new global::Microsoft.AspNetCore.Mvc.ModelBinding.SuppressChildValidationMetadataProvider(typeof(RemoteStreamContent)));
        }

        static void AddCustomConventions(global::Microsoft.AspNetCore.Mvc.MvcOptions options)
        {
        }
    }
}

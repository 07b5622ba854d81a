/*
 * Binds an MVC action parameter of a stream-content type, or a collection or array of it, from the
 * HTTP request. BindModelAsync gets a collection shaped for the model type, fills it from the
 * request, then turns it into the final model. A non-form request gives its raw body as one item,
 * and only for a top-level object. A form request gives each uploaded file whose field name
 * matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Priravio.Globalization;

namespace Priravio.AspNetCore{internal class StreamContentModelBinder<TContent> : IModelBinder where TContent : class, IRemoteStreamContent {public async Task BindModelAsync(ModelBindingContext bindingContext)
    {
            // This may be the bound model's own collection, cleared and reused rather than
            // replaced.
            var contents = GetCompatibleCollection<TContent>(bindingContext);
            // An empty model name falls back to the field name, so a top-level parameter still
            // matches its form field.
            await ReadContentsAsync(string.IsNullOrEmpty(bindingContext.ModelName) ? bindingContext.FieldName : bindingContext.ModelName, bindingContext, contents);
            // One content for a single-content model, else the collection (an array for an array model).
            object model = typeof(TContent).IsAssignableFrom(bindingContext.ModelType) ? contents.FirstOrDefault()
                : bindingContext.ModelType.IsArray ? contents.ToArray() : contents;
            bindingContext.Result = ModelBindingResult.Success(model);
        }

        private async Task ReadContentsAsync(string name, ModelBindingContext bindingContext, ICollection<TContent> contents)
        {
            var request = bindingContext.HttpContext.Request;

            if (!request.HasFormContentType)
            {
                // A nested property on a non-form request gets no content and stays empty.
                if (bindingContext.IsTopLevelObject)
                {
                    RemoteStreamContent data2 = new RemoteStreamContent(request.Body, null, request.ContentType, request.ContentLength, true);
                    contents.Add(ObjectExtensions.As<TContent>(data2));
                }

                return;
            }

            var formCollection = await request.ReadFormAsync();

            foreach (var item in formCollection.Files)
            {
                // A zero-length entry with no file name is dropped; a zero-length file that has a
                // name is still kept.
                if (item.Length == 0 && string.IsNullOrEmpty(item.FileName))
                {
                    continue;
                }

                // Case is ignored, so a field named "File" matches a binding name of "file".
                if (!item.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var data = new RemoteStreamContent(item.OpenReadStream(), item.FileName, item.ContentType, item.Length, true);
                contents.Add(ObjectExtensions.As<TContent>(data));
            }
        }

        /// <summary>
        /// Single and array models get a fresh list. A writable existing collection is reused.
        /// Interfaces such as IEnumerable&lt;TItem&gt; get a list. Any other type is created
        /// through its parameterless constructor and cast, which throws if it is not an
        /// ICollection&lt;TItem&gt;.
        /// </summary>
        private static ICollection<TItem> GetCompatibleCollection<TItem>(ModelBindingContext bindingContext)
        {
            var model = bindingContext.Model;
            var modelType = bindingContext.ModelType;

            if (typeof(TItem).IsAssignableFrom(modelType))
            {
                return new List<TItem>();
            }

            if (modelType == typeof(TItem[]))
            {
                return new List<TItem>();
            }

            var collection = model as ICollection<TItem>;
            if (collection != null && !collection.IsReadOnly)
            {
                collection.Clear();
                return collection;
            }

            if (modelType.IsAssignableFrom(typeof(List<TItem>)))
            {
                return new List<TItem>();
            }

            return (ICollection<TItem>)Activator.CreateInstance(modelType);
        }
    }}

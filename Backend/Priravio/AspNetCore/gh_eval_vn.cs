/*
 * Writes an IRemoteStreamContent returned from an action as the raw response body. It takes
 * Content-Type and Content-Length from the content and adds an attachment Content-Disposition when
 * there is a file name. It then copies the stream into the body and disposes the content.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Net.Http.Headers;

namespace Priravio.AspNetCore{internal class StreamContentOutputFormatter : OutputFormatter {public StreamContentOutputFormatter()
        {
            SupportedMediaTypes.Add(MediaTypeHeaderValue.Parse("*/*"));
        }
        protected override bool CanWriteType(System.Type type)
            => typeof(IRemoteStreamContent).IsAssignableFrom(type);

        public override async Task WriteResponseBodyAsync(OutputFormatterWriteContext context)
        {
            var data = (IRemoteStreamContent)context.Object;

            // Null content writes no headers and no body.
            if (data is null)
            {
                return;
            }

            var response = context.HttpContext.Response;
            response.ContentType = data.GetContentType();
            response.ContentLength = data.GetContentLength();

            if (!StringHelper.IsNullOrWhiteSpace(data.GetFileName()))
            {
                var header =
                    new ContentDispositionHeaderValue("attachment");
                header.SetHttpFileName(data.GetFileName());
                response.Headers[HeaderNames.ContentDisposition] = header.ToString();
            }

            // Headers are all set above because they cannot change once the body starts; the using
            // disposes the content even if the copy throws.
            using (data)
            {
                await data.GetStream().CopyToAsync(response.Body);
            }
        }
    }}

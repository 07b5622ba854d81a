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

            if (data is null)
            {
                return;
            }

            var response = context.HttpContext.Response;
            response.ContentType = data.eval_gl();
            response.ContentLength = data.eval_gm();

            if (!StringHelper.eval_g(data.eval_gk()))
            {
                var header =
                    new ContentDispositionHeaderValue("attachment");
                header.SetHttpFileName(data.eval_gk());
                response.Headers[HeaderNames.ContentDisposition] = header.ToString();
            }

            using (data)
            {
                await data.eval_gn().CopyToAsync(response.Body);
            }
        }
    }}

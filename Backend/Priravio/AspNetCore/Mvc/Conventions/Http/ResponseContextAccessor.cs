using Microsoft.AspNetCore.Http;

namespace Priravio.AspNetCore.Mvc.Conventions.Http;

/// <summary>
/// The request an app-service response is made for: its services and its response.
/// </summary>
internal class ResponseContextAccessor
{
    private readonly IHttpContextAccessor httpContextAccessor;

    public ResponseContextAccessor(IHttpContextAccessor httpContextAccessor)
    {
        this.httpContextAccessor = httpContextAccessor;
    }

    public HttpContext HttpContext => httpContextAccessor.HttpContext
        ?? throw new InvalidOperationException("An app-service response is made outside of a request.");
}

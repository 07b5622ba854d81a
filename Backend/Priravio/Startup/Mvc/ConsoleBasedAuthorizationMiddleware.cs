using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace Priravio.Startup.Mvc
{
    /// <summary>
    /// The back end is a console program of the user who started it: each request it serves is authorized as that user.
    /// </summary>
    internal class ConsoleBasedAuthorizationMiddleware
    {
        public const string AuthenticationType = "Console";

        private readonly RequestDelegate _next;
        private readonly ClaimsPrincipal _consoleUser;

        public ConsoleBasedAuthorizationMiddleware(RequestDelegate next)
        {
            _next = next;
            _consoleUser = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.Name, Environment.UserName),
                new Claim(ClaimTypes.NameIdentifier, Environment.UserName)
            }, AuthenticationType));
        }

        public Task InvokeAsync(HttpContext context)
        {
            if (context.User.Identity?.IsAuthenticated != true)
            {
                context.User = _consoleUser;
            }

            return _next(context);
        }
    }
}

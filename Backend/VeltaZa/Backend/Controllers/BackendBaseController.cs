/*
 * Serves as a base for API controllers. It gives them a logger named after the concrete controller
 * type, a BackendContext resolved on first use, and helpers that build ApiResult values tied to
 * the current ControllerContext. Every Success and Fail overload starts from Result() and then
 * adds a message, an exception or both, and every Fail overload passes the same value 1.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Controllers
{
    internal class BackendBaseController : Controller
    {
        protected readonly IServiceProvider ServiceProvider;
        protected readonly ILogger Logger;

        private BackendContext _context;

        /// <summary>
        /// Resolves ILoggerFactory from the provider, which throws if it is not registered, and
        /// hands off to the protected constructor.
        /// </summary>
        public BackendBaseController(IServiceProvider serviceProvider)
            : this(serviceProvider, serviceProvider.GetRequiredService<ILoggerFactory>())
        {
        }

        protected BackendBaseController(IServiceProvider serviceProvider, ILoggerFactory loggerFactory)
        {
            ServiceProvider = serviceProvider;
            // GetType() returns the runtime derived type, so log entries carry the subclass name
            // rather than this base class.
            Logger = loggerFactory.CreateLogger(GetType());
        }

        protected ApiResult<object> Success()
        {
            return Result();
        }

        protected ApiResult<object> Success(string message)
        {
            return Result().WithMessage(message);
        }

        protected ApiResult<object> Fail()
        {
            return Result().Fail(1);
        }

        protected ApiResult<object> Fail(string message)
        {
            return Result().Fail(message, 1);
        }

        protected ApiResult<object> Fail(string message, Exception exception)
        {
            return Result().Fail(message, exception, 1);
        }

        protected ApiResult<object> Fail(Exception exception)
        {
            return Result().Fail(exception, 1);
        }

        /// <summary>
        /// Every helper goes through this method or its generic forms, so each result is built with
        /// the current request's ControllerContext.
        /// </summary>
        protected ApiResult<object> Result()
        {
            return new ApiResult<object>(ControllerContext);
        }

        protected ApiResult<T> Result<T>()
        {
            return new ApiResult<T>(ControllerContext);
        }

        protected ApiResult<T> Result<T>(T data)
        {
            return new ApiResult<T>(ControllerContext).WithData(data);
        }

        /// <summary>
        /// Resolved from ServiceProvider on the first read, then cached in _context and reused for
        /// the rest of this controller instance's life.
        /// </summary>
        public BackendContext Context
        {
            get
            {
                var context = _context;
                if (context == null)
                {
                    _context = context = ServiceProvider.GetRequiredService<BackendContext>();
                }

                return context;
            }
        }
    }
}

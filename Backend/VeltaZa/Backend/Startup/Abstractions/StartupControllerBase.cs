using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Globalization;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// Base of the startup controller: its results and its texts in the request's culture.
    /// </summary>
    internal abstract class StartupControllerBase : ControllerBase
    {
        private ILocalize _localizer;

        protected StartupControllerBase(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        protected IServiceProvider ServiceProvider { get; }

        /// <summary>
        /// The text of <paramref name="name"/>; where no localization is registered the key is its own text.
        /// </summary>
        protected string T(string name)
        {
            _localizer ??= ServiceProvider.GetService<ILocalizerFactory>()?.CreateLocalizer(Culture.Current, GetType())
                           ?? Localizer.Instance;
            return _localizer.GetString(name);
        }

        protected ApiActionResult<object> Result()
        {
            return ApiActionResult.Success();
        }

        protected ApiActionResult<object> Result(string message)
        {
            return new ApiActionResult<object>(new ApiActionResultValues<object> { ActionMessage = message });
        }
    }
}

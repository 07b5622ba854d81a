/*
 * Serves as a base for application services: the constructor resolves a localizer for the current
 * culture and the concrete subclass type, plus an object mapper, from the supplied service
 * provider. Subclasses use the Localize helpers for text and get BusinessException instances back
 * from CreateBusinessException, each passed through MarkWarning. The provider itself is kept and
 * handed back by GetServiceProvider.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;
using Priravio.Globalization;

internal abstract class ApplicationServiceBase : IApplicationService, IRemoteService, IServiceProviderAccessor {
   private readonly ILocalize localizer;

   private readonly IServiceProvider serviceProvider;

   protected readonly IObjectMapper objectMapper;

   [NonSerialized]
   private string cachedValue;

   public ApplicationServiceBase(IServiceProvider serviceProvider) {
      this.serviceProvider = serviceProvider;
      // GetType() yields the runtime subclass, so each derived service gets its own localizer; the
      // culture is fixed at construction, and GetRequiredService throws if a factory is not
      // registered.
      localizer = serviceProvider.GetRequiredService<ILocalizerFactory>().CreateLocalizer(Culture.GetCurrent(), GetType());
      objectMapper = serviceProvider.GetRequiredService<IObjectMapper>();
   }

   public IServiceProvider GetServiceProvider() {
      return serviceProvider;
   }

   public ILocalize a() {
      return localizer;
   }

   protected string Localize(string key) {
      return localizer.GetString(key);
   }

   protected string Localize(string key, params object[] args) {
      return localizer.GetString(key, args);
   }

   protected BusinessException CreateBusinessException(string message) {
      return ExceptionExtensions.MarkWarning(new BusinessException(message));
   }

   protected BusinessException CreateBusinessException(string message, Exception innerException) {
      return ExceptionExtensions.MarkWarning(new BusinessException(message, innerException));
   }

   /// <summary>
   /// Unlike the other overloads, this one carries an error code and passes null plus
   /// LogLevel.Warning explicitly.
   /// </summary>
   protected BusinessException CreateBusinessException(string code, string message, Exception innerException) {
      string errorCode = code;

      return ExceptionExtensions.MarkWarning(new BusinessException(errorCode, message, null, innerException, LogLevel.Warning));
   }
}

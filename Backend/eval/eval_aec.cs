/*
 * Exception helpers that rethrow while keeping the original stack trace and choose a log level for
 * an exception.
 */
using System;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Logging;

namespace eval {

  static class ExceptionExtensions {

    public static void Rethrow(this Exception exception) { ExceptionDispatchInfo.Capture(exception).Throw(); }
    public static LogLevel GetLogLevel(this Exception exception,LogLevel defaultLevel = LogLevel.Error) {
      // Only an eval_ahl supplies its own level through eval_fc; any other exception, or null,
      // gets defaultLevel.
      return (exception as eval_ahl)?.eval_fc()??defaultLevel;
    }

  }

}

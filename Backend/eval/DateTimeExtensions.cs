/*
 * Truncates a DateTime to midnight of its date by subtracting TimeOfDay.
 */
using System;

namespace eval {

  static class DateTimeExtensions {

    public static DateTime TruncateTime(this DateTime value) {
      return value.Subtract(value.TimeOfDay);
    }

  }

}

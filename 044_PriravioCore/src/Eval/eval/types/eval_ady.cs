using System;

namespace eval {

  static class DateTimeExtensions {

    public static DateTime TruncateTime(this DateTime value) {
      return value.Subtract(new TimeSpan(0,value.Hour,value.Minute,value.Second,value.Millisecond));
    }

  }

}

/*
 * Classifies a DayOfWeek as weekend (Saturday, Sunday) or weekday (Monday to Friday) by testing
 * membership with In.
 */
using System;

namespace eval {

  static class DayOfWeekExtensions {

    public static Boolean IsWeekend(this DayOfWeek value) { return value.In<DayOfWeek>(DayOfWeek.Saturday,DayOfWeek.Sunday); }
    public static Boolean IsWeekday(this DayOfWeek value) { return value.In<DayOfWeek>(DayOfWeek.Monday,DayOfWeek.Tuesday,DayOfWeek.Wednesday,DayOfWeek.Thursday,DayOfWeek.Friday); }

  }

}

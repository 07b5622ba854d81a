/*
 * Generic helpers for casting, converting with the invariant culture, membership tests and
 * conditional steps in fluent chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace eval {

  static class ObjectExtensions {

    /// <summary>
    /// This is a direct cast, so a value of another type throws InvalidCastException instead of
    /// returning null.
    /// </summary>
    public static T As<T>(this Object value) where T : class { return (T)value; }

    public static T ConvertTo<T>(Object value) {
      // Guid is converted from the value's string form, because Convert.ChangeType needs
      // IConvertible, which Guid lacks.
      if (typeof(T)==typeof(Guid))
        return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value.ToString());

      return (T)System.Convert.ChangeType(value,typeof(T),System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Matches by default equality, and an empty list gives false.
    /// </summary>
    public static Boolean In<T>(this T value,params T[] values) { return values.Contains(value); }
    public static Boolean In<T>(this T value,IEnumerable<T> values) { return values.Contains(value); }

    /// <summary>
    /// This applies transform only when condition is true; the Action overload returns the original
    /// value.
    /// </summary>
    public static T If<T>(this T value,Boolean condition,Func<T,T> transform) { return condition?transform(value):value; }
    public static T If<T>(this T value,Boolean condition,Action<T> action) { if (condition) action(value); return value; }
  }

}

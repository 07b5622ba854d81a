using System;

namespace eval {

  static class ComparableExtensions {

    /// <summary>
    ///   Retorna <c>true</c> si el valor de la expresión está en el rango minimo/máximo.
    /// </summary>
    /// <typeparam name="T">tipo</typeparam>
    /// <param name="value">valor a comprobar</param>
    /// <param name="min">mínimo valor permitido</param>
    /// <param name="max">máximo valor permitido</param>
    /// <returns><c>true</c> si el valor de la expresión está en el rango minimo/máximo.</returns>
    public static Boolean IsBetween<T>(T value,T min,T max) where T : IComparable<T> {
      // Both bounds are inclusive. If min is greater than max, this always returns false. A null
      // reference value throws.
      if (value.CompareTo(min)>=0)
        if (value.CompareTo(max)<=0) return true;

      return false;
    }

  }

}

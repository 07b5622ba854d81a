using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class AttributeLookupExtensions
{
  /// <summary>
  /// Returns the first custom attribute of type T defined on
  /// the <paramref name="memberInfo" />.
  /// </summary>
  /// <param name="memberInfo">The object on which to look for the attribute.</param>
  /// <param name="inherited">
  /// Whether or not to consider inherited attributes.
  /// Defaults to <value>true</value>.
  /// </param>
  /// <typeparam name="T">
  /// The type of attribute to return.
  /// May be <see cref="Attribute" /> to return
  /// the first custom attribute.
  /// </typeparam>
  /// <returns>
  /// The first custom attribute of type T, or, if
  /// there are none, the default value of T.
  /// </returns>
  public static T GetFirstAttribute<T>(this MemberInfo memberInfo, bool inherited = true) where T : Attribute
  {
    if (memberInfo == null)
      throw new ArgumentNullException("memberInfo");
    object[] objArray = memberInfo.GetCustomAttributes(typeof(T), inherited).ToArray<object>();
    if (objArray.Length == 0)
      return default (T);
    return (T) objArray[0];
  }

  /// <summary>
  /// Returns the first custom attribute of type T defined on
  /// the <paramref name="type" />, or any base type of that type.
  /// </summary>
  /// <param name="type">The type on which to look for the attribute.</param>
  /// <param name="inherited">Whether or not to consider inherited attributes.</param>
  /// <typeparam name="T">
  /// The type of attribute to return.
  /// May be <see cref="Attribute" /> to return the first custom attribute.
  /// </typeparam>
  /// <returns>
  /// The first custom attribute of type T, or, if there are none in the
  /// type hierarchy, the default value of T.
  /// </returns>
  public static T GetFirstAttribute<T>(this Type type, bool inherited = true) where T : Attribute
  {
    T obj = AttributeLookupExtensions.GetFirstAttribute<T>((MemberInfo) IntrospectionExtensions.GetTypeInfo(type), true);
    if (obj != null)
      return obj;
    if (IntrospectionExtensions.GetTypeInfo(type).BaseType == null)
      return default (T);
    return AttributeLookupExtensions.GetFirstAttribute<T>(IntrospectionExtensions.GetTypeInfo(type).BaseType, inherited);
  }
}

/*
 * Assigns a value to a property chosen by a lambda, finding the property by reflection on the
 * object's runtime type. Each lookup is cached per type, expression text and attribute list. If
 * the lambda is not a plain member access, the property has no setter, or it carries any listed
 * attribute, the call quietly does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Priravio.Common.Extensions
{
    public static class ExpressionExtension
    {
        private static readonly ConcurrentDictionary<string, PropertyInfo> cache = new ConcurrentDictionary<string, PropertyInfo>();

        public static void SetValue<TObject, TValue>(
            TObject source,
            Expression<Func<TObject, TValue>> expression,
            Func<TValue> value,
            params Type[] types)
        {
            // Wraps the parameterless factory so it fits the overload that takes the source; the
            // factory only runs when a property is actually set.
            SetValue(source, expression, _ => value(), types);
        }

        public static void SetValue<TObject, TValue>(
            TObject source,
            Expression<Func<TObject, TValue>> expression,
            Func<TObject, TValue> value,
            params Type[] types)
        {
            // With no types passed, params gives an empty array rather than null, so the key ends
            // in "--"; an explicit null ends in a single "-".
            string key =
                $"{source.GetType().FullName}-{expression}-{(types == null ? "" : "-" + string.Join("-", types.Select(type => type.FullName)))}";

            // Null results are cached too, so a failed lookup for the same key is never retried.
            PropertyInfo property = cache.GetOrAdd(key, _ =>
            {
                // Forms such as conversions or method calls return null here, so nothing is
                // assigned.
                if (expression.Body.NodeType != ExpressionType.MemberAccess)
                {
                    return null;
                }

                MemberExpression member = expression.Body.As<MemberExpression>();

                var info = source.GetType().GetProperties().FirstOrDefault(x =>
                {
                    if (x.Name != member.Member.Name)
                    {
                        return false;
                    }

                    // Passing true also accepts non-public setters, while GetProperties still
                    // lists only public properties.
                    if (x.GetSetMethod(true) == null)
                    {
                        return false;
                    }

                    return true;
                });

                if (info == null)
                {
                    return null;
                }

                if (types == null)
                {
                    return info;
                }

                // The check includes inherited attributes, and any single match excludes the
                // property.
                if (types.Any(type => info.IsDefined(type, true)))
                {
                    return null;
                }

                return info;
            });

            if (property == null)
            {
                return;
            }

            // The value is computed only after the lookup succeeds.
            property.SetValue(source, value(source));
        }
    }
}

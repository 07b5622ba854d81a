using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions
{
    internal class RouteAttribute : Attribute, IRule
    {
        /// <summary>
        /// Gets the explicitly listed types
        /// </summary>
        public Type[] Types { get; }

        /// <summary>
        /// Gets or Sets Include Self
        /// </summary>
        public bool IncludeSelf { get; set; }

        /// <summary>
        /// Gets or Sets Include Associates
        /// </summary>
        public bool IncludeAssociates { get; set; }

        public RouteAttribute(params Type[] types)
        {
            // An explicit null argument becomes an empty array, so GetTypes can always copy Types.
            this.Types = types ?? Type.EmptyTypes;
        }

        /// <summary>
        /// Gets the listed types, optionally with matching interfaces and the type itself
        /// </summary>
        public Type[] GetTypes(Type type)
        {
            // Copies Types so it is never modified. The result lists explicit types first, then
            // associates, then the type itself, with no duplicates.
            var list = this.Types.ToList();
            var includeAssociates = this.IncludeAssociates;

            if (includeAssociates)
            {
                foreach (var item in Fetch(type))
                {
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
            }

            if (this.IncludeSelf && !list.Contains(type))
            {
                list.Add(type);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Fetch implemented interfaces whose name, without the leading "I", ends the type name
        /// </summary>
        private static List<Type> Fetch(Type type)
        {
            var list = new List<Type>();
            var interfaces = type.GetTypeInfo().GetInterfaces();
            var i = 0;

            while (i < interfaces.Length)
            {
                var @interface = interfaces[i];
                var name = @interface.Name;
                var isGenericType = @interface.IsGenericType;

                if (isGenericType)
                {
                    // A generic interface name carries an arity suffix, e.g. "IRepository`1"
                    // becomes "IRepository".
                    var index = @interface.Name.IndexOf('`');
                    name = @interface.Name[..index];
                }

                if (name.StartsWith("I"))
                {
                    name = name[1..];
                }

                // For "OrderService", both "IOrderService" and "IService" match, but "IDisposable"
                // does not. The comparison is case-sensitive.
                if (type.Name.EndsWith(name))
                {
                    list.Add(@interface);
                }

                i++;
            }

            return list;
        }
    }
}

/*
 * Reflection helpers for types: a short assembly-qualified name and a private recursive collector
 * of a type's base-type chain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Priravio.Toolkit.Core.Help

{
    public static class TypeExtensions
    {
        /// <summary>
        /// Gets assembly qualified name
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Name</returns>
        public static string AssemblyQualifiedName(this Type type)
        {
            // Unlike Type.AssemblyQualifiedName, this omits version, culture and public key token,
            // giving for example "Ns.Foo, MyLib".
            return $"{type.FullName}, {type.Assembly.GetName().Name}";
        }

        private static void GetBaseTypes(List<Type> types, Type type, bool includeObject, Type stop = null)
        {
            if (type == null) { return; }
            if (type == stop) { return; }
            if (!includeObject && type == typeof(object)) { return; }
            // Recursing before Add puts the most basic type first. For Derived : Base with
            // includeObject true, the list becomes object, Base, Derived, and a stop type and its
            // ancestors are left out.
            GetBaseTypes(types, type.BaseType, includeObject, stop);
            types.Add(type);
        }
    }

}

/*
 * Lets an event attribute list be filled from a name and a set of types instead of a hand-written
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priravio.Common.Events.Models;

namespace Priravio.Common.Extensions
{
    public static class ListExtensions
    {
        public static void Add(this IList<EventAttribute> list, string name, params Type[] types)
        {

            list.NotNull("list");
            name.NotNull("name");
            types.NotNull("types");
            // A type t matches when some listed type equals t or derives from or implements it.
            list.Add(
               new EventAttribute(
                   name: name,
                   types: t => types.Any(t.IsAssignableFrom)));
        }
    }
}

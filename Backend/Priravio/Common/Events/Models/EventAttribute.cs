/*
 * Pairs an event attribute's name with a predicate over Type. The constructor stores both as
 * given, including null.
 */
using System;

namespace Priravio.Common.Events.Models
{
    public class EventAttribute
    {
        public string Name { get; set; }

        public Func<Type, bool> Types { get; set; }

        public EventAttribute(string name, Func<Type, bool> types)
        {
            this.Name = name;
            this.Types = types;
        }
    }
}

/*
 * Json.NET contract resolver that lets callers swap the type a contract is built from and drop
 * members from serialization, either by predicate or by name. Callers fill the public lists and
 * dictionaries, and Json.NET then reads them through GetSerializableMembers and CreateContract. A
 * name ignore applies either to one exact type or, in the inherited dictionary, to that type and
 * every type assignable to it.
 */
using System;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Priravio.Json;

internal class ConfigurableContractResolver : DefaultContractResolver
{
    /// <summary>
    /// Each mapping gets the requested type and returns a replacement, or null to pass.
    /// </summary>
    public readonly System.Collections.Generic.List<Func<Type, Type?>> TypeMappings = new(5);

    /// <summary>
    /// A predicate on the object type; when it returns true, every member of that type is removed.
    /// </summary>
    public readonly System.Collections.Generic.List<Func<Type, bool>> TypeExclusions = new(5);

    /// <summary>
    /// A predicate on the object type and a single member; returning true removes that member.
    /// </summary>
    public readonly System.Collections.Generic.List<Func<Type, MemberInfo, bool>> MemberExclusions = new(5);

    /// <summary>
    /// Names ignored only on the exact key type.
    /// </summary>
    public readonly System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> IgnoredMembers = new(5);

    /// <summary>
    /// Names ignored on the key type and on any type assignable to it, such as subclasses or
    /// implementers.
    /// </summary>
    public readonly System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> InheritedIgnoredMembers = new(5);

    /// <summary>
    /// The set is created on first use, and the HashSet absorbs duplicate names. An empty name list
    /// still registers an empty set for the type.
    /// </summary>
    public void IgnoreMembers(Type type, bool includeDerived, params string[] memberNames)
    {
        System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> ignored = includeDerived ? this.InheritedIgnoredMembers : this.IgnoredMembers;
        if (!ignored.TryGetValue(type, out System.Collections.Generic.HashSet<string>? names))
        {
            names = new System.Collections.Generic.HashSet<string>();
            ignored[type] = names;
        }

        for (int i = 0; i < memberNames.Length; i++)
        {
            names.Add(memberNames[i]);
        }
    }

    public void IgnoreMember(Type type, bool includeDerived, string memberName)
    {
        System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> ignored = includeDerived ? this.InheritedIgnoredMembers : this.IgnoredMembers;
        if (!ignored.TryGetValue(type, out System.Collections.Generic.HashSet<string>? names))
        {
            names = new System.Collections.Generic.HashSet<string>();
            ignored[type] = names;
        }

        names.Add(memberName);
    }

    /// <summary>
    /// Checks exact-type ignores first, then inherited ones. For example,
    /// IgnoreMember(typeof(Base), true, "Id") makes IsMemberIgnored(typeof(Derived), "Id") return
    /// true. GetSerializableMembers does its own matching and does not call this method.
    /// </summary>
    public bool IsMemberIgnored(Type type, string memberName)
    {
        if (ContainsMember(this.IgnoredMembers, type, memberName))
        {
            return true;
        }

        System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> inherited = this.InheritedIgnoredMembers;
        if (inherited.Count <= 0)
        {
            return false;
        }

        foreach (System.Collections.Generic.KeyValuePair<Type, System.Collections.Generic.HashSet<string>> pair in inherited)
        {
            if (pair.Value == null)
            {
                continue;
            }

            if ((type == pair.Key || pair.Key.IsAssignableFrom(type)) && pair.Value.Contains(memberName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when the type is not registered, or when its set is null, empty or lacks the
    /// name.
    /// </summary>
    private static bool ContainsMember(System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<string>> ignored, Type type, string memberName)
    {
        if (!ignored.TryGetValue(type, out System.Collections.Generic.HashSet<string>? names) || names == null || names.Count <= 0 || !names.Contains(memberName))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Filters the base member list in this order: type predicates, member predicates, exact-type
    /// names, then inherited names. Names are compared by MemberInfo.Name with the set's default
    /// case-sensitive comparer.
    /// </summary>
    protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
    {
        System.Collections.Generic.List<MemberInfo> members = base.GetSerializableMembers(objectType);
        if (members == null)
        {
            return null!;
        }

        if (members.Count <= 0)
        {
            return members;
        }

        for (int i = 0; i < this.TypeExclusions.Count; i++)
        {
            Func<Type, bool> exclusion = this.TypeExclusions[i];
            // The predicate is copied into a local so that each lambda holds its own delegate. It
            // looks only at objectType, so it removes either all members or none.
            members.RemoveAll(member => exclusion(objectType));
        }

        for (int i = 0; i < this.MemberExclusions.Count; i++)
        {
            Func<Type, MemberInfo, bool> exclusion = this.MemberExclusions[i];
            members.RemoveAll(member => exclusion(objectType, member));
        }

        if (this.IgnoredMembers.TryGetValue(objectType, out System.Collections.Generic.HashSet<string>? names) && names != null)
        {
            members.RemoveAll(member => names.Contains(member.Name));
        }

        if (this.InheritedIgnoredMembers.Count <= 0)
        {
            return members;
        }

        foreach (System.Collections.Generic.KeyValuePair<Type, System.Collections.Generic.HashSet<string>> pair in this.InheritedIgnoredMembers)
        {
            if (pair.Value == null)
            {
                continue;
            }

            // Matches the type itself, its base classes and the interfaces it implements.
            if (pair.Key == objectType || pair.Key.IsAssignableFrom(objectType))
            {
                System.Collections.Generic.HashSet<string> inheritedNames = pair.Value;
                members.RemoveAll(member => inheritedNames.Contains(member.Name));
            }
        }

        return members;
    }

    /// <summary>
    /// Builds the contract from a mapped type when one is found. Otherwise the requested type is
    /// used.
    /// </summary>
    protected override JsonContract CreateContract(Type objectType)
    {
        if (this.TypeMappings.Count <= 0)
        {
            return base.CreateContract(objectType);
        }

        Type? mappedType = null;
        // The first mapping that returns non-null wins, and later mappings are not called.
        for (int i = 0; i < this.TypeMappings.Count; i++)
        {
            mappedType = this.TypeMappings[i](objectType);
            if (mappedType != null)
            {
                break;
            }
        }

        if (mappedType != null)
        {
            return base.CreateContract(mappedType);
        }

        return base.CreateContract(objectType);
    }
}

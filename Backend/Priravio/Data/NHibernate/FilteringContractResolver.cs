/*
 * A Json.NET contract resolver that removes members from serialization and can build a contract
 * for a different type than the one requested. Callers fill the public lists and dictionaries
 * before serializing. GetSerializableMembers takes the base member list and filters it in four
 * passes: type predicates, member predicates, names ignored for the exact type, then names ignored
 * for any base type or interface. CreateContract runs the type mappers to pick the type the
 * contract is built from. IsIgnored answers the same name-based question without serializing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace Priravio.Data.NHibernate;

internal class FilteringContractResolver : DefaultContractResolver
{
    /// <summary>
    /// Each mapper returns a replacement type, or null to leave the type alone.
    /// </summary>
    public readonly List<Func<Type, Type>> TypeMappers = new List<Func<Type, Type>>(5);
    public readonly List<Func<Type, bool>> TypeExclusions = new List<Func<Type, bool>>(5);
    public readonly List<Func<Type, MemberInfo, bool>> MemberExclusions = new List<Func<Type, MemberInfo, bool>>(5);
    /// <summary>
    /// Names here apply only when the serialized type is exactly the key.
    /// </summary>
    public readonly Dictionary<Type, HashSet<string>> IgnoredByType = new Dictionary<Type, HashSet<string>>(5);
    /// <summary>
    /// Names here apply to the key type and to every type assignable to it, such as subclasses and
    /// implementers.
    /// </summary>
    public readonly Dictionary<Type, HashSet<string>> IgnoredByBaseType = new Dictionary<Type, HashSet<string>>(5);

    /// <summary>
    /// Creates the name set on first use. Repeated names collapse in the HashSet, and `inherited`
    /// chooses which dictionary receives them.
    /// </summary>
    public void Ignore(Type type, bool inherited, params string[] memberNames)
    {
        Dictionary<Type, HashSet<string>> dictionary = inherited ? IgnoredByBaseType : IgnoredByType;
        HashSet<string> hashSet;
        if (!dictionary.TryGetValue(type, out hashSet))
        {
            hashSet = new HashSet<string>();
            dictionary[type] = hashSet;
        }
        for (int i = 0; i < memberNames.Length; i++)
        {
            hashSet.Add(memberNames[i]);
        }
    }

    public void Ignore(Type type, bool inherited, string memberName)
    {
        Dictionary<Type, HashSet<string>> dictionary = inherited ? IgnoredByBaseType : IgnoredByType;
        HashSet<string> hashSet;
        if (!dictionary.TryGetValue(type, out hashSet))
        {
            hashSet = new HashSet<string>();
            dictionary[type] = hashSet;
        }
        hashSet.Add(memberName);
    }

    /// <summary>
    /// Checks the exact-type entry first, then scans every base-type entry. For example, after
    /// Ignore(typeof(IEntity), true, "Id"), IsIgnored(Order, "Id") is true when Order implements
    /// IEntity.
    /// </summary>
    public bool IsIgnored(Type type, string memberName)
    {
        if (ContainsMember(IgnoredByType, type, memberName))
        {
            return true;
        }
        Dictionary<Type, HashSet<string>> dictionary = IgnoredByBaseType;
        if (dictionary == null || dictionary.Count == 0)
        {
            return false;
        }
        foreach (KeyValuePair<Type, HashSet<string>> keyValuePair in dictionary)
        {
            bool applies;
            if (keyValuePair.Value == null)
            {
                applies = false;
            }
            else
            {
                applies = type == keyValuePair.Key || keyValuePair.Key.IsAssignableFrom(type);
            }
            if (applies && keyValuePair.Value.Contains(memberName))
            {
                return true;
            }
        }
        return false;
    }

    private static bool ContainsMember(Dictionary<Type, HashSet<string>> dictionary, Type type, string memberName)
    {
        HashSet<string> hashSet;
        if (!dictionary.TryGetValue(type, out hashSet))
        {
            return false;
        }
        if (hashSet == null || hashSet.Count <= 0)
        {
            return false;
        }
        return hashSet.Contains(memberName);
    }

    protected override List<MemberInfo> GetSerializableMembers(Type objectType)
    {
        List<MemberInfo> r = base.GetSerializableMembers(objectType);
        // A null or empty list is returned unchanged, so none of the rules run.
        if (r == null)
        {
            return null;
        }
        if (r.Count == 0)
        {
            return r;
        }
        for (int i = 0; i < TypeExclusions.Count; i++)
        {
            Func<Type, bool> exclusion = TypeExclusions[i];
            // The predicate sees only the type, not the member, so a true result removes every
            // member and the type serializes with no properties.
            r.RemoveAll(member => exclusion.Invoke(objectType));
        }
        for (int i = 0; i < MemberExclusions.Count; i++)
        {
            Func<Type, MemberInfo, bool> exclusion = MemberExclusions[i];
            r.RemoveAll(member => exclusion.Invoke(objectType, member));
        }
        HashSet<string> ignored;
        if (IgnoredByType.TryGetValue(objectType, out ignored) && ignored != null)
        {
            // Names are compared with the default string comparer, so matching is case-sensitive.
            r.RemoveAll(member => ignored.Contains(member.Name));
        }
        if (IgnoredByBaseType.Count > 0)
        {
            foreach (KeyValuePair<Type, HashSet<string>> keyValuePair in IgnoredByBaseType)
            {
                bool d;
                if (keyValuePair.Value == null)
                {
                    d = false;
                }
                else
                {
                    d = keyValuePair.Key == objectType || keyValuePair.Key.IsAssignableFrom(objectType);
                }
                if (d)
                {
                    HashSet<string> names = keyValuePair.Value;
                    r.RemoveAll(member => names.Contains(member.Name));
                }
            }
        }
        return r;
    }

    protected override JsonContract CreateContract(Type objectType)
    {
        if (TypeMappers.Count == 0)
        {
            return base.CreateContract(objectType);
        }
        Type type = null;
        // Later mappers override earlier ones, but only with a non-null result. For example,
        // results [null, B, null] give B. If every mapper returns null, the contract is built for
        // the original type.
        for (int i = 0; i < TypeMappers.Count; i++)
        {
            type = TypeMappers[i].Invoke(objectType) ?? type;
        }
        bool flag = type != null;
        if (flag)
        {
            return base.CreateContract(type);
        }
        return base.CreateContract(objectType);
    }
}

/*
 * Attribute that lists the service types an implementation type is exposed as. These are the types
 * given to the constructor, optionally plus interfaces whose trimmed name ends the
 * implementation's name, and optionally the implementation type itself. GetExposedServiceTypes
 * builds the list in that order and skips duplicates in the last two parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal class ServiceTypesAttribute
    : Attribute, IServiceTypesProvider
{
	readonly Type[] serviceTypes;

	bool matchingInterfaces;

	bool self;

	public Type[] ServiceTypes
	{
		get
		{
			return this.serviceTypes;
		}
	}

	public bool IncludeDefaults
	{
		get
		{
			return this.matchingInterfaces;
		}
		set
		{
			this.matchingInterfaces = value;
		}
	}

	public bool IncludeSelf
	{
		get
		{
			return this.self;
		}
		set
		{
			this.self = value;
		}
	}

	public ServiceTypesAttribute(params Type[] types)
	{
		// A null array becomes empty, so ServiceTypes never returns null.
		this.serviceTypes = (types ?? Type.EmptyTypes);
	}

	public Type[] GetExposedServiceTypes(Type implementationType)
	{
		// Works on a copy, so the stored array stays unchanged.
		List<Type> list = this.ServiceTypes.ToList<Type>();
		if (this.IncludeDefaults)
		{
			foreach (Type type in ServiceTypesAttribute.GetMatchingInterfaces(implementationType))
			{
				CollectionItemExtensions.AddIfNotContains<Type>(list, type);
			}
		}
		if (this.IncludeSelf)
		{
			CollectionItemExtensions.AddIfNotContains<Type>(list, implementationType);
		}
		return list.ToArray();
	}

	static List<Type> GetMatchingInterfaces(Type implementationType)
	{
		List<Type> list = new List<Type>();
		Type[] interfaces = implementationType.GetTypeInfo().GetInterfaces();
		for (int i = 0; i < interfaces.Length; i++)
		{
			Type type = interfaces[i];
			string value = type.Name;
			if (type.IsGenericType)
			{
				// IRepository`1 becomes IRepository and then Repository, which OrderRepository
				// ends with, so it matches.
				value = StringHelper.Left(type.Name, type.Name.IndexOf('`'));
			}
			if (value.StartsWith("I"))
			{
				value = StringHelper.Right(value, value.Length - 1);
			}
			if (implementationType.Name.EndsWith(value))
			{
				list.Add(type);
			}
		}
		return list;
	}
}

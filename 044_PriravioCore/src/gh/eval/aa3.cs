using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal class gh_eval_aa3
    : Attribute, gh_eval_aa4
{
	readonly Type[] serviceTypes;

	bool matchingInterfaces;

	bool self;

	public Type[] eval_f
	{
		get
		{
			return this.serviceTypes;
		}
	}

	public bool eval_e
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

	public bool eval_d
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

	public gh_eval_aa3(params Type[] types)
	{
		this.serviceTypes = (types ?? Type.EmptyTypes);
	}

	public Type[] eval_gb(Type implementationType)
	{
		List<Type> list = this.eval_f.ToList<Type>();
		if (this.eval_e)
		{
			foreach (Type type in gh_eval_aa3.GetMatchingInterfaces(implementationType))
			{
				gh_eval_abz.eval_a<Type>(list, type);
			}
		}
		if (this.eval_d)
		{
			gh_eval_abz.eval_a<Type>(list, implementationType);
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
				value = gh_eval_ws.e(type.Name, type.Name.IndexOf('`'));
			}
			if (value.StartsWith("I"))
			{
				value = gh_eval_ws.d(value, value.Length - 1);
			}
			if (implementationType.Name.EndsWith(value))
			{
				list.Add(type);
			}
		}
		return list;
	}
}

/*
 * Defines an assembly attribute holding three values, two repository exception types, repository
 * extension methods, and a mutable holder for a filter string, an entity and an optional
 * transform. The extension methods keep no state. AddRange calls Insert once per item. The two
 * load methods pass work on when the repository also implements IGraphRepository.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading.Tasks;


/// <summary>
/// Marks assemblies obfuscated by Dotfuscator
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class eval_a : Attribute
{
	/// <summary>
	/// The constructor takes start date, total, then the mixed flag. The properties expose them as
	/// A for the start date, B for the mixed flag and C for the total, so the letters do not follow
	/// the argument order.
	/// </summary>
	public string A { get => startDate; } string startDate; public bool B { get => mixed; } bool mixed; public int C { get => total; } int total; public eval_a(string startdate,int total,bool mixed) { startDate = startdate;this.total = total;this.mixed = mixed;}
}

internal class RepositoryException : Exception
{
	public RepositoryException(string message) : base(message)
	{
	}

	public RepositoryException(string message, Exception inner) : base(message, inner)
	{
	}

	/// <summary>
	/// Protected constructor used when the exception is rebuilt from serialized data.
	/// </summary>
	protected RepositoryException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}

/// <summary>
/// Derives from RepositoryException, so a catch of the base type also catches this one.
/// </summary>
internal class RepositoryOperationException : RepositoryException
{
	public RepositoryOperationException(string message) : base(message)
	{
	}

	public RepositoryOperationException(string message, Exception inner) : base(message, inner)
	{
	}

	protected RepositoryOperationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}

internal static class RepositoryExtensions
{
	/// <summary>
	/// Forwards to SaveChildrenAsync when the repository is also an IGraphRepository; for any other
	/// repository the task completes without doing anything.
	/// </summary>
	public static async Task LoadCollectionAsync<TEntity, TProperty>(this IRepository<TEntity> repository, TEntity entity, Expression<Func<TEntity, IEnumerable<TProperty>>> selection) where TEntity : class where TProperty : class
	{
		IGraphRepository<TEntity> loader = repository as IGraphRepository<TEntity>;
		if (loader != null)
		{
			await loader.SaveChildrenAsync<TProperty>(entity, selection);
		}
	}

	/// <summary>
	/// Same dispatch as LoadCollectionAsync, but for one related object, forwarding to
	/// SaveChildAsync.
	/// </summary>
	public static async Task LoadReferenceAsync<TEntity, TProperty>(this IRepository<TEntity> repository, TEntity entity, Expression<Func<TEntity, TProperty>> selection) where TEntity : class where TProperty : class
	{
		IGraphRepository<TEntity> loader = repository as IGraphRepository<TEntity>;
		if (loader != null)
		{
			await loader.SaveChildAsync<TProperty>(entity, selection);
		}
	}

	/// <summary>
	/// Inserts items one at a time in enumeration order; a null sequence is ignored.
	/// </summary>
	public static void AddRange<T>(this IRepository<T> repository, IEnumerable<T> items) where T : class
	{
		if (items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			repository.Insert(item);
		}
	}

	public static void AddRange<T>(this IRepository<T> repository, IList<T> items) where T : class
	{
		// A List<T> argument goes to the List<T> overload, which overload resolution prefers over
		// this one, so the call does not recurse.
		List<T> list = items as List<T>;
		if (list != null)
		{
			RepositoryExtensions.AddRange<T>(repository, list);
			return;
		}
		// A null argument also reaches this check, because the cast above yields null for null
		// input.
		if (items == null || items.Count == 0)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			repository.Insert(items[i]);
		}
	}

	public static void AddRange<T>(this IRepository<T> repository, List<T> items) where T : class
	{
		if (items == null || items.Count == 0)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			repository.Insert(items[i]);
		}
	}

	public static void AddRange<T>(this IRepository<T> repository, T[] items) where T : class
	{
		if (items == null || items.Length == 0)
		{
			return;
		}
		for (int i = 0; i < items.Length; i++)
		{
			repository.Insert(items[i]);
		}
	}
}

internal class EntityFilter
{
	private string filter;

	private object entity;

	private object transForm;

	/// <summary>
	/// Values are stored through the property setters; transForm is null when omitted.
	/// </summary>
	public EntityFilter(string filter, object entity, object transForm = null)
	{
		Filter = filter;
		Entity = entity;
		TransForm = transForm;
	}

	public string Filter
	{
		get
		{
			return filter;
		}
		set
		{
			filter = value;
		}
	}

	public object Entity
	{
		get
		{
			return entity;
		}
		set
		{
			entity = value;
		}
	}

	public object TransForm
	{
		get
		{
			return transForm;
		}
		set
		{
			transForm = value;
		}
	}
}

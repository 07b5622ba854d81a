/*
 * Builds a boolean predicate over T in steps. The first Start, And or Or call sets the predicate,
 * and each later And or Or combines it with a new expression through PredicateBuilder. Until a
 * predicate is started, reads fall back to a default expression that returns a fixed true or
 * false. Implicit conversions let an instance stand in for an expression tree or a compiled
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Priravio.Core.LinqHelper;

namespace Exceptionless.Core;

internal class ExpressionStarter<T>
{
    /// <summary>
    /// Null until a predicate is started, and IsStarted tests exactly this.
    /// </summary>
    private Expression<Func<T, bool>> _predicate;

	private Expression<Func<T, bool>> _defaultExpression;

	public ExpressionStarter()
		: this(defaultExpression: false)
	{
	}

	public ExpressionStarter(bool defaultExpression)
	{
		if (defaultExpression)
		{
			DefaultExpression = (f) => true;
		}
		else
		{
			DefaultExpression = (f) => false;
		}
	}

	/// <summary>
	/// A null expression leaves the instance unstarted, so reads fall back to the false default.
	/// </summary>
	public ExpressionStarter(Expression<Func<T, bool>> expression)
		: this(defaultExpression: false)
	{
		_predicate = expression;
	}

	/// <summary>
	/// Resolves the expression for every read: the started predicate first, then the default, and
	/// null only if neither exists.
	/// </summary>
	private Expression<Func<T, bool>> Predicate
	{
		get
		{
			if (IsStarted)
			{
				return _predicate;
			}

			if (UseDefaultExpression)
			{
				return DefaultExpression;
			}

			return _predicate;
		}
	}

	public bool IsStarted
	{
		get { return _predicate != null; }
	}

	public bool UseDefaultExpression
	{
		get { return DefaultExpression != null; }
	}

	public Expression<Func<T, bool>> DefaultExpression
	{
		get { return _defaultExpression; }
		set { _defaultExpression = value; }
	}

	public Expression<Func<T, bool>> Start(Expression<Func<T, bool>> expression)
	{
		// Only one start is allowed; And and Or reach Start only while nothing is started.
		if (IsStarted)
		{
			throw new Exception("Predicate cannot be started again.");
		}

		return _predicate = expression;
	}

	public Expression<Func<T, bool>> Or(Expression<Func<T, bool>> expression)
	{
		// The first combine drops the default instead of joining it: with a false default, Or(x)
		// yields x, not false || x.
		if (!IsStarted)
		{
			return Start(expression);
		}

		return _predicate = PredicateBuilder.Or<T>(Predicate, expression);
	}

	public Expression<Func<T, bool>> And(Expression<Func<T, bool>> expression)
	{
		if (!IsStarted)
		{
			return Start(expression);
		}

		return _predicate = PredicateBuilder.And<T>(Predicate, expression);
	}

	public override string ToString()
	{
		return Predicate?.ToString();
	}

	public static implicit operator Expression<Func<T, bool>>(ExpressionStarter<T> right)
	{
		if (right is null)
		{
			return null;
		}

		return right.Predicate;
	}

	public static implicit operator Func<T, bool>(ExpressionStarter<T> right)
	{
		if (right is null)
		{
			return null;
		}

		// With neither a predicate nor a default, the conversion gives null instead of compiling.
		if (right.IsStarted || right.UseDefaultExpression)
		{
			return right.Predicate.Compile();
		}

		return null;
	}

	public static implicit operator ExpressionStarter<T>(Expression<Func<T, bool>> right)
	{
		if (right is null)
		{
			return null;
		}

		return new ExpressionStarter<T>(right);
	}

	/// <summary>
	/// Needs a started predicate or a default expression; otherwise Predicate is null and the call
	/// throws.
	/// </summary>
	public Func<T, bool> Compile()
	{
		return Predicate.Compile();
	}

	public Func<T, bool> Compile(DebugInfoGenerator debugInfoGenerator)
	{
		return Predicate.Compile(debugInfoGenerator);
	}

	public Expression<Func<T, bool>> Update(Expression body, IEnumerable<ParameterExpression> parameters)
	{
		return Predicate.Update(body, parameters);
	}

	/// <summary>
	/// These members forward to the resolved Predicate, so until a start they describe the default
	/// expression.
	/// </summary>
	public Expression Body
	{
		get { return Predicate.Body; }
	}

	public ExpressionType NodeType
	{
		get { return Predicate.NodeType; }
	}

	public ReadOnlyCollection<ParameterExpression> Parameters
	{
		get { return Predicate.Parameters; }
	}

	public Type Type
	{
		get { return Predicate.Type; }
	}

	public string Name
	{
		get { return Predicate.Name; }
	}

	public Type ReturnType
	{
		get { return Predicate.ReturnType; }
	}

	public bool TailCall
	{
		get { return Predicate.TailCall; }
	}

	public virtual bool CanReduce
	{
		get { return Predicate.CanReduce; }
	}
}

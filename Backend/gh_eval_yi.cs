using System;
using System.Linq.Expressions;

internal static class PredicateBuilderExtensions
{
    /// <summary>
    /// Creates a new predicate builder from an optional filter expression.
    /// </summary>
    public static gh_eval_yj<T> Create<T>(
        Expression<Func<T, bool>>? filter = null) =>
        new gh_eval_yj<T>(filter);

    /// <summary>
    /// Creates a new predicate builder from a constant value.
    /// </summary>
    public static gh_eval_yj<T> Create<T>(bool value) =>
        new gh_eval_yj<T>(value);

    /// <summary>
    /// Combines the specified expressions using a conditional OR operator.
    /// </summary>
    public static Expression<Func<T, bool>> Or<T>(
        this Expression<Func<T, bool>> expression,
        Expression<Func<T, bool>> other)
    {
        // Rebinds other's parameter to expression's parameter so the combined body refers to one
        // parameter only. Otherwise the lambda would reference an unbound parameter and fail when
        // compiled.
        var invokedExpr = new ReplaceExpressionVisitor(
            other.Parameters[0], expression.Parameters[0])
            .Visit(other.Body);

        // OrElse short-circuits, so other is evaluated only when expression is false.
        return Expression.Lambda<Func<T, bool>>(
            Expression.OrElse(expression.Body, invokedExpr),
            expression.Parameters);
    }

    /// <summary>
    /// Combines the specified expressions using a logical AND operator.
    /// </summary>
    public static Expression<Func<T, bool>> And<T>(
        this Expression<Func<T, bool>> expression,
        Expression<Func<T, bool>> other)
    {
        var invokedExpr = new ReplaceExpressionVisitor(
            other.Parameters[0], expression.Parameters[0])
            .Visit(other.Body);

        // AndAlso short-circuits, so other is evaluated only when expression is true.
        return Expression.Lambda<Func<T, bool>>(
            Expression.AndAlso(expression.Body, invokedExpr),
            expression.Parameters);
    }

    /// <summary>
    /// Combines the specified expressions using a logical operator.
    /// The logical operator may be `OR` or `And`.
    /// </summary>
    public static Expression<Func<T, bool>> Build<T>(
        this Expression<Func<T, bool>> ExpressionA,
        Expression<Func<T, bool>> ExpressionB,
        gh_eval_yh logicalOperator = gh_eval_yh.OrElse)
    {
        // Any operator value other than OrElse combines with AND.
        return logicalOperator == gh_eval_yh.OrElse ?
            ExpressionA.Or(ExpressionB) : ExpressionA.And(ExpressionB);
    }

    /// <summary>
    /// Combines the specified expressions using a logical operator.
    /// The logical operator may be `OR` or `And`.
    /// </summary>
    public static Expression<Func<T, bool>> Build<T>(
       this gh_eval_yj<T> Expression,
       Expression<Func<T, bool>> ExpressionB,
       gh_eval_yh logicalOperator = gh_eval_yh.OrElse)
    {
        return logicalOperator == gh_eval_yh.OrElse ?
            Expression.Or(ExpressionB) : Expression.And(ExpressionB);
    }

    /// <summary>
    /// Expression trees are immutable, so visiting builds a new tree and leaves the inputs
    /// unchanged.
    /// </summary>
    private class ReplaceExpressionVisitor : ExpressionVisitor
    {
        private readonly ParameterExpression _oldValue;
        private readonly ParameterExpression _newValue;

        public ReplaceExpressionVisitor(ParameterExpression oldValue, ParameterExpression newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// Matches by reference. A different ParameterExpression with the same name and type is not
        /// replaced.
        /// </summary>
        protected override Expression VisitParameter(ParameterExpression node) =>
            node == _oldValue ? _newValue : base.VisitParameter(node);
    }
}

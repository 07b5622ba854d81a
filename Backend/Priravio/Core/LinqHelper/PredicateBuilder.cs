/*
 * Builds combined Boolean predicates as expression trees, so the result stays a single lambda
 * rather than a compiled delegate. Or and And merge two lambdas by rewriting the second one's
 * parameter into the first's, then joining the bodies. The AppendAndOr overloads pick between them
 * from an enum value, with Or as the default. Create wraps an optional starting expression or
 * default value in an ExpressionStarter<T>.
 */
using System.Linq.Expressions;
using Exceptionless.Core;

namespace Priravio.Core.LinqHelper;

internal static class PredicateBuilder
{
    public static ExpressionStarter<T> Create<T>(Expression<Func<T, bool>> expression = null) { return new ExpressionStarter<T>(expression); }
    public static ExpressionStarter<T> Create<T>(bool defaultValue) { return new ExpressionStarter<T>(defaultValue); }


    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1,
                                                  Expression<Func<T, bool>> expr2)
    {
        // Each lambda owns its own ParameterExpression, even when the names match. Without this
        // swap, the merged body would use a parameter the new lambda doesn't declare. Example: x
        // => x.A with y => y.B gives x => x.A || x.B.
        var visitor = new SubstExpressionVisitor(expr2.Parameters[0], expr1.Parameters[0]);
        var negateBody = visitor.Visit(expr2.Body);
        return Expression.Lambda<Func<T, bool>>(Expression.OrElse(expr1.Body, negateBody), expr1.Parameters);
    }

    public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1,
                                                   Expression<Func<T, bool>> expr2)
    {
        var visitor = new SubstExpressionVisitor(expr2.Parameters[0], expr1.Parameters[0]);
        var negateBody = visitor.Visit(expr2.Body);
        return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, negateBody), expr1.Parameters);
    }

    public static Expression<Func<T, bool>> AppendAndOr<T>(this Expression<Func<T, bool>> target, Expression<Func<T, bool>> expressionOrRelation, AndOrExpressionRelationEnum andOrRelation= AndOrExpressionRelationEnum.Or)
    {
        switch (andOrRelation)
        {
            case AndOrExpressionRelationEnum.Or:
                return PredicateBuilder.Or(target, expressionOrRelation);
            // Every value other than Or, including undefined enum values, produces And.
            default:
                return PredicateBuilder.And(target, expressionOrRelation);
        }
    }

    public static Expression<Func<T, bool>> AppendAndOr<T>(this ExpressionStarter<T> target, Expression<Func<T, bool>> expressionOrRelation, AndOrExpressionRelationEnum andOrRelation= AndOrExpressionRelationEnum.Or)
    {
        switch (andOrRelation)
        {
            case AndOrExpressionRelationEnum.Or:
                return target.Or(expressionOrRelation);
            default:
                return target.And(expressionOrRelation);
        }
    }

    private class SubstExpressionVisitor : ExpressionVisitor
    {
        private readonly ParameterExpression _from;
        private readonly ParameterExpression _to;

        public SubstExpressionVisitor(ParameterExpression from, ParameterExpression to)
        {
            _from = from;
            _to = to;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Compared by reference, so only the exact parameter object of the second lambda is
            // replaced; others, such as parameters of nested lambdas, are visited unchanged.
            if (node != _from)
            {
                return base.VisitParameter(node);
            }
            return _to;
        }
    }
}

/*
 * Records pairs of member-selector lambdas, one reading a source member and one naming the
 * destination member it should fill. The pairs are kept as unevaluated expression trees in a
 * private list, in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

internal class MemberMappingConfiguration<TSource, TDestination>
{
    private readonly List<MemberMapping> mappings = new List<MemberMapping>();

    /// <summary>
    /// The shared TMember forces both lambdas to have the same member type, so a mismatched pair
    /// such as int to string fails at compile time.
    /// </summary>
    public void Map<TMember>(Expression<Func<TSource, TMember>> source, Expression<Func<TDestination, TMember>> destination)
    {
        this.mappings.Add(new MemberMapping(source, destination));
    }

    public void MapUntyped(Expression<Func<TSource, object>> source, Expression<Func<TDestination, object>> destination)
    {
    }

    /// <summary>
    /// Stores one pair as plain LambdaExpression, so pairs with different member types can sit in
    /// one list.
    /// </summary>
    private class MemberMapping
    {
        private LambdaExpression source;

        private LambdaExpression destination;

        public MemberMapping(LambdaExpression source, LambdaExpression destination)
        {
            this.Source = source;
            this.Destination = destination;
        }

        public LambdaExpression Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        public LambdaExpression Destination
        {
            get
            {
                return this.destination;
            }
            set
            {
                this.destination = value;
            }
        }
    }
}

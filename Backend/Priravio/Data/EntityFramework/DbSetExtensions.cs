/*
 * Extension methods on Entity Framework Core model builders configure a property, primary key or
 * foreign key from a lambda and then give the mapped columns snake_case names. Each public method
 * first makes the normal builder call, so the properties exist in the model, and then renames
 * their columns. It returns the builder so calls can be chained. Member names come out of the
 * lambda body: a single member access, possibly wrapped in a conversion, an anonymous-type
 * constructor or a member initializer.
 */
using System.Linq.Expressions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using Priravio.Core;

namespace Priravio.Data.EntityFramework;

internal static class EntityExtensions
{
    public static PropertyBuilder<TProperty>
        WithColumnName<TEntity, TProperty>(
            this EntityTypeBuilder<TEntity> entityBuilder,
            Expression<Func<TEntity, TProperty>> propertyExpression)
        where TEntity : class
    {
        var propertyBuilder = entityBuilder.Property(propertyExpression);
        // For x => x.OrderId the body is a member access, so the column becomes order_id; a body
        // that is not a member access throws ArgumentException.
        var columnName = GetColumnName(propertyExpression.Body);
        propertyBuilder.HasColumnName(columnName);
        return propertyBuilder;
    }

    public static KeyBuilder WithPrimaryKey<TEntity>(
        this EntityTypeBuilder<TEntity> entityBuilder,
        Expression<Func<TEntity, object>> propertyExpression)
        where TEntity : class
    {
        var keyBuilder = entityBuilder.HasKey(propertyExpression);
        // Composite keys such as x => new { x.A, x.B } yield several names, and each of their
        // columns is renamed.
        SetColumnNames(entityBuilder.Metadata, GetNames(propertyExpression.Body));
        return keyBuilder;
    }

    public static ReferenceCollectionBuilder<TEntity1, TEntity2>
        WithForeignKey<TEntity1, TEntity2>(
            this ReferenceCollectionBuilder<TEntity1, TEntity2> builder,
            Expression<Func<TEntity2, object>> propertyExpression)
        where TEntity1 : class where TEntity2 : class
    {
        // HasForeignKey runs first so the dependent type, which is DeclaringEntityType, already
        // holds the key properties when they are renamed.
        builder.HasForeignKey(propertyExpression);
        SetColumnNames(
            builder.Metadata.DeclaringEntityType,
            GetNames(propertyExpression.Body));
        return builder;
    }

    public static ReferenceReferenceBuilder<TEntity1, TEntity2>
        WithForeignKey<TEntity1, TEntity2>(
            this ReferenceReferenceBuilder<TEntity1, TEntity2> builder,
            Expression<Func<TEntity1, object>> propertyExpression)
        where TEntity1 : class where TEntity2 : class
    {
        builder.HasForeignKey(propertyExpression);
        SetColumnNames(
            builder.Metadata.DeclaringEntityType,
            GetNames(propertyExpression.Body));
        return builder;
    }

    private static void SetColumnNames(IMutableEntityType entity,
        IEnumerable<string> propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            var property = entity.FindProperty(propertyName);
            // A name with no matching property on the entity is skipped without error.
            property?.SetColumnName(GetColumnName(propertyName));
        }
    }

    private static string GetColumnName(Expression expression) =>
        GetColumnName(GetMemberName(expression));

    private static IReadOnlyCollection<string> GetNames(Expression expression)
    {
        switch (expression)
        {
            case null:
                return Array.Empty<string>();
            case NewExpression newExpression:
                // Each constructor argument must itself be a member access, or GetMemberName
                // throws.
                return newExpression.Arguments.Select(GetMemberName).ToArray();
            case MemberInitExpression memberInitExpression:
                return memberInitExpression.Bindings
                    .OfType<MemberAssignment>()
                    .Select(assignment => assignment.Member.Name)
                    .ToArray();
            default:
                // A single value-type property cast to object arrives here wrapped in a
                // conversion, which GetMemberName unwraps.
                return new[] {GetMemberName(expression)};
        }
    }

    private static string GetMemberName(Expression expression)
    {
        switch (expression)
        {
            case MemberExpression memberExpression:
                return memberExpression.Member.Name;
            // Lambdas typed to return object box value-type members in a Convert node, so the
            // member sits in the operand.
            case UnaryExpression unaryExpression
                when unaryExpression.Operand is MemberExpression operandExpression:
                return operandExpression.Member.Name;
            default:
                throw new ArgumentException(
                    $"Expression must target a property.", nameof(expression));
        }
    }

    private static string GetColumnName(string value)
    {
        // Null, empty or whitespace names are returned unchanged.
        if (string.IsNullOrWhiteSpace(value))
        {
            return value;
        }
        // Each character adds at most two, an underscore and the letter, so double the length
        // never needs regrowth.
        var result = new System.Text.StringBuilder(value.Length * 2);
        for (var i = 0; i < value.Length; i++)
        {
            var current = value[i];
            // Every uppercase letter after the first gets an underscore, so "OrderId" gives
            // "order_id" and "ABC" gives "a_b_c".
            if (char.IsUpper(current))
            {
                if (i > 0)
                {
                    result.Append('_');
                }
                result.Append(char.ToLowerInvariant(current));
            }
            else
            {
                result.Append(current);
            }
        }
        return result.ToString();
    }
}

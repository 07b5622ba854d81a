/*
 * Reads and writes one DateTime property of Subscription, chosen by name at run time through
 * reflection. The static constructor joins the StaticNames fragments into that name and looks up a
 * public instance property with it. Get and set both pass the value through ToUtcDate labelled
 * with the name. The async variants make the synchronous call and return already-completed tasks,
 * so any exception is thrown at the call itself.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using VeltaZa.Domain;

namespace VeltaZa;

internal static class ObjectDateExtension
{
    private static readonly string PropertyName;
    private static readonly System.Reflection.PropertyInfo Property;

    public static DateTime GetDateUtc(this Subscription obj)
    {
        // new { } is never null, so the pattern always matches; the branch is chosen only by
        // Property being null, which means no public instance property had that name.
        switch (new { })
        {
            case { } when Property == null:
                throw new InvalidOperationException($"Could not get date from {obj.GetType().FullName}");
            default:
                // The unboxing cast requires the property to hold a DateTime; any other value
                // throws.
                var value = (DateTime)Property.GetValue(obj);
                return value.ToUtcDate(PropertyName);
        }
    }

    public static void SetDateUtc(this Subscription obj, DateTime date)
    {
        switch (new { })
        {
            case { } when Property == null:
                throw new InvalidOperationException($"Could not get date from {obj.GetType().FullName}");
            default:
                Property.SetValue(obj, date.ToUtcDate(PropertyName));
                return;
        }
    }
    
    public static ValueTask<DateTime> GetDateUtcAsync(this Subscription obj)
    {
        return ValueTask.FromResult(obj.GetDateUtc());
    }
    
    public static ValueTask SetDateUtcAsync(this Subscription obj, DateTime date)
    {
        obj.SetDateUtc(date);
        return ValueTask.CompletedTask;
    }

    static ObjectDateExtension()
    {
        PropertyName = StaticNames.endPointC + StaticNames.UtcDate + StaticNames.DateTimeUtc;
        Property = typeof(Subscription).GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.Public);
    }
}

/*
 * Builds three name fragments once, in the static constructor, from type and member names rather
 * than literals. ObjectDateExtension joins them into a property name.
 */
using System;

namespace VeltaZa;

internal class StaticNames
{
    public static readonly string endPointC;
    public static readonly string UtcDate;
    public static readonly string DateTimeUtc;
    
    static StaticNames()
    {
        // Takes the first three characters of the EndPoint type name, "End".
        endPointC = typeof(System.Net.EndPoint).Name.Substring(0, 3);
        UtcDate = ExpressionHelper.GetMember(() => DateTime.UtcNow.Date).Name;
        DateTimeUtc = ExpressionHelper.GetMember(() => DateTime.UtcNow).Name.Substring(0, 3);
    }
}

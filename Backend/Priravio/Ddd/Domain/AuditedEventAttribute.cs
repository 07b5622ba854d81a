/*
 * Empty marker attribute with no data or behavior of its own.
 */
using System;

namespace Priravio.Ddd.Domain;

internal class AuditedEventAttribute : Attribute
{
}

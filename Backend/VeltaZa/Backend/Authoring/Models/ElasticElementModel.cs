/*
 * Defines a recursive collection type whose elements are collections of the same type.
 */
using System.Collections.ObjectModel;

namespace VeltaZa.Backend.Authoring.Models;

public class ElasticElementItem1 : Collection<ElasticElementItem1>
{
}

/*
 * Record state holding two immutable filter lists, set only through initializers or
 * with-expressions.
 */
using System.Collections.Immutable;

using VeltaZa.Backend.FileSystem.Contracts;



namespace VeltaZa.Backend.FileSystem.Domain;



internal record FileSystemPredefinedFilterState
{

  /// <summary>
  /// Both lists start as empty arrays rather than default ones, so enumerating unset lists doesn't
  /// throw.
  /// </summary>
  public ImmutableArray<ItemCollectingFilter> AllFilters { get; init; } = [];
  
  public ImmutableArray<ItemCollectingFilter> CommonFilters { get; init; } = [];
}

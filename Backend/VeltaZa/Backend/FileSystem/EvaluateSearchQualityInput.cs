using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

public class EvaluateSearchQualityInput
{
    /// <summary>How many hits of each query count (the K of the measures), 10 when not given.</summary>
    public int TopK { get; set; } = 10;

    /// <summary>The ids of the methods to compare (<see cref="SearchQualityMethodDescriptor.Id"/>); empty: all.</summary>
    public List<string>? Methods { get; set; }
}

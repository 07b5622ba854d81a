/*
 * Wraps a model name string in a value type that converts implicitly to and from string and
 * compares by name.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.AI.Predictor.API;

/// <summary>
/// Stores predictor model name.
/// </summary>
[DebuggerDisplay("Name = {Name}")]
public struct ModelName : IEquatable<ModelName> {
  public ModelName(string name) {
    this.Name = name;
  }

  public string Name { get; }

  public static implicit operator string(ModelName obj) {
    return obj.Name;
  }

  public static implicit operator ModelName(string str) {
    return new ModelName(str);
  }

  /// <summary>
  /// String == is ordinal and case-sensitive, so two default values with null names are equal.
  /// </summary>
  public bool Equals(ModelName other) {
    return this.Name == other.Name;
  }

  public override bool Equals(object obj) {
    if (obj == null) {
      return false;
    }

    // Rejects boxed values of any other type, including plain strings, despite the implicit
    // conversion.
    if (obj.GetType() != this.GetType()) {
      return false;
    }

    return this.Equals((ModelName)obj);
  }

  public override int GetHashCode() {
    return this.Name.GetHashCode();
  }

  public override string ToString() {
    return this.Name;
  }
}

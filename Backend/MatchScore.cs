using System;

/// <summary>
/// A match score (ScoredItem): made from and turned back into a double by eval_a, ordered by its value; b is the zero score.
/// </summary>
internal readonly struct MatchScore : IComparable<MatchScore>, IEquatable<MatchScore> {
	public static readonly MatchScore Zero = new MatchScore(0d);

	private readonly double value;

	private MatchScore(double value) {
		this.value = value;
	}

	public static MatchScore FromDouble(double value) {
		return new MatchScore(value);
	}

	public static double ToDouble(MatchScore score) {
		return score.value;
	}

	public int CompareTo(MatchScore other) {
		return this.value.CompareTo(other.value);
	}

	public bool Equals(MatchScore other) {
		return this.value.Equals(other.value);
	}

	public override bool Equals(object obj) {
		return obj is MatchScore other && this.Equals(other);
	}

	public override int GetHashCode() {
		return this.value.GetHashCode();
	}

	public override string ToString() {
		return this.value.ToString();
	}
}

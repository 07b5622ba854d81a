using System;

/// <summary>
/// A match score (ScoredItem): made from and turned back into a double by eval_a, ordered by its value; b is the zero score.
/// </summary>
internal readonly struct gh_eval_bak : IComparable<gh_eval_bak>, IEquatable<gh_eval_bak> {
	public static readonly gh_eval_bak b = new gh_eval_bak(0d);

	private readonly double value;

	private gh_eval_bak(double value) {
		this.value = value;
	}

	public static gh_eval_bak eval_a(double value) {
		return new gh_eval_bak(value);
	}

	public static double eval_a(gh_eval_bak score) {
		return score.value;
	}

	public int CompareTo(gh_eval_bak other) {
		return this.value.CompareTo(other.value);
	}

	public bool Equals(gh_eval_bak other) {
		return this.value.Equals(other.value);
	}

	public override bool Equals(object obj) {
		return obj is gh_eval_bak other && this.Equals(other);
	}

	public override int GetHashCode() {
		return this.value.GetHashCode();
	}

	public override string ToString() {
		return this.value.ToString();
	}
}

/*
 * Wraps a string as an enum-like value type that converts implicitly to and from string, so string
 * constants can stand in as cases, with equality and hashing following the wrapped string.
 */
using System;

readonly struct StringEnum : IEquatable<StringEnum>
{
    private readonly string _value;

    public StringEnum(string value)
    {
        _value = value;
    }

    #region Override

    /// <summary>
    /// Uses string ==, so comparison is ordinal and case-sensitive.
    /// </summary>
    public bool Equals(StringEnum other) => Value == other.Value;

    public override bool Equals(object? obj)
    {
        // Only a boxed StringEnum can match; a plain string argument returns false.
        if (obj is StringEnum raw) return Equals(raw);
        return false;
    }

    public override int GetHashCode() => Value.GetHashCode();

    #endregion
    
    #region Operator-(==,!=)

    public static bool operator ==(StringEnum left, StringEnum right) => left.Equals(right);

    public static bool operator !=(StringEnum left, StringEnum right) => !left.Equals(right);

    /// <summary>
    /// 允许字符串直接赋予枚举
    /// </summary>
    public static implicit operator StringEnum(string value) => new(value);

    #endregion
    #region Operator(Convert-String)

    public string Value => _value;

    public static implicit operator string(StringEnum value) => value.Value;

    public override string ToString() => Value;

    #endregion
}

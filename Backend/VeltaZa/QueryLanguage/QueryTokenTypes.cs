/*
 * Names the integer token types 1 through 42 as constants, with one constant per value.
 * ParsedQuery compares token Type values against bare literals that share these values, such as
 * 17, 18 and 23 to 25.
 */
namespace VeltaZa.QueryLanguage;
internal class QueryTokenTypes
{
	public const int Token1 = 1;

	public const int Token2 = 2;

	public const int Token3 = 3;

	public const int Token4 = 4;

	public const int Token5 = 5;

	public const int Token6 = 6;

	public const int Token7 = 7;

	public const int Token8 = 8;

	public const int Token9 = 9;

	public const int Token10 = 10;

	public const int Token11 = 11;

	public const int Token12 = 12;

	public const int Token13 = 13;

	public const int Token14 = 14;

	public const int Token15 = 15;

	public const int Token16 = 16;

	/// <summary>
	/// Token17 and Token18 share the value test behind ParsedQuery.HasToken17Or18, which is true
	/// when either type occurs.
	/// </summary>
	public const int Token17 = 17;

	public const int Token18 = 18;

	public const int Token19 = 19;

	public const int Token20 = 20;

	public const int Token21 = 21;

	public const int Token22 = 22;

	/// <summary>
	/// Token23 through Token25 bound the inclusive range that ParsedQuery.GetItemsInTypeRange
	/// keeps.
	/// </summary>
	public const int Token23 = 23;

	public const int Token24 = 24;

	public const int Token25 = 25;

	public const int Token26 = 26;

	public const int Token27 = 27;

	public const int Token28 = 28;

	public const int Token29 = 29;

	public const int Token30 = 30;

	public const int Token31 = 31;

	public const int Token32 = 32;

	public const int Token33 = 33;

	public const int Token34 = 34;

	public const int Token35 = 35;

	public const int Token36 = 36;

	public const int Token37 = 37;

	public const int Token38 = 38;

	public const int Token39 = 39;

	public const int Token40 = 40;

	public const int Token41 = 41;

	public const int Token42 = 42;
}

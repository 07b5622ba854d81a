/*
 * Holds acronym and full pinyin strings whose lengths are stored properties, not computed from the
 * strings; the debugger shows both strings.
 */
using System.Diagnostics;

[DebuggerDisplay("Full={Full},Acronym={Acronym}")]
internal class PinyinText
{
	public string Acronym { get; set; }

	public int AcronymLength { get; set; }

	public string Full { get; set; }

	public int FullLength { get; set; }
}

/// <summary>
/// Extends the pinyin text holder with jagged variant strings and a separately stored variant
/// length.
/// </summary>
internal class PinyinResult : PinyinText
{
	public string[][] Variant { get; set; }

	public int VariantLength { get; set; }
}

/*
 * Pairs a DetectionVisitor with an optional line of text, both fixed at construction and exposed
 * read-only.
 */
namespace VeltaZa.QueryLanguage;

internal class PreparedLine
{
	private readonly DetectionVisitor visitor;

	private readonly string? text;

	public DetectionVisitor Visitor => visitor;

	public string? Text => text;

	public PreparedLine(DetectionVisitor visitor, string? text)
	{
		this.visitor = visitor;
		this.text = text;
	}
}

/*
 * Message that carries a code alongside its text, both settable.
 */
namespace VeltaZa;

interface ICodedMessage
{
	string Code { get; set; }

	string Text { get; set; }
}

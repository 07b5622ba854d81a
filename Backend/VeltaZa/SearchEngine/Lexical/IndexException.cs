/*
 * Base exception for lexical index errors; every constructor requires a message.
 */
namespace VeltaZa.SearchEngine.Lexical;

[System.Serializable]
class IndexException : System.Exception
{
	public IndexException(string message): base(message){}
	public IndexException(string message, System.Exception inner): base(message, inner){}
}

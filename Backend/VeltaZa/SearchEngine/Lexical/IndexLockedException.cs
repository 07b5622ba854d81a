/*
 * Lexical index error for a locked index; handlers that catch IndexException also catch it.
 */
namespace VeltaZa.SearchEngine.Lexical;

[System.Serializable]
class IndexLockedException : IndexException
{
	public IndexLockedException(string message): base(message){}
	public IndexLockedException(string message, System.Exception inner): base(message, inner){}
}

/*
 * Signals possible index corruption; it derives directly from Exception, so IndexException
 * handlers do not catch it.
 */
namespace VeltaZa.SearchEngine.Lexical;

[System.Serializable]
class MayCorruptIndexException : System.Exception{
	public MayCorruptIndexException(string message): base(message){}
	public MayCorruptIndexException(string message, System.Exception inner): base(message, inner){}
}

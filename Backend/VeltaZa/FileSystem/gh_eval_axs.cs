/*
 * Directory processing state that carries a directory stack. Copy builds a new record from this
 * one through the copy constructor.
 */
namespace VeltaZa.FileSystem;

internal class DirectoryProcessStateRecord : DirectoryProcessStateRecordBase
{
	public DirectoryProcessStateRecord(DirectoryProcessStateRecord other) : this((gh_eval_ayi)other, other.DirectoryStack)
	{
	}

	public DirectoryProcessStateRecord Copy()
	{
		return new DirectoryProcessStateRecord(this);
	}

	/// <summary>
	/// When no mode is passed, it is the default value of gh_eval_pe.
	/// </summary>
	public DirectoryProcessStateRecord(string first, string second, gh_eval_ax2 stack, gh_eval_pe mode = default) : base(first, second, stack, mode)
	{
	}

	public DirectoryProcessStateRecord(gh_eval_ayi state, gh_eval_ax2 stack) : base(state, stack)
	{
	}
}

/*
 * Holds a directory path, set in the constructor based on whether the argument ends with the
 * platform separator.
 */
using System;

internal class DirectoryPath
{
	public static gh_eval_ad7 Shared = new gh_eval_ad7();

	private string path;

	[NonSerialized]
	private string tag;

	public string DirectoryName
	{
		get
		{
			return path;
		}
	}

	public DirectoryPath(string A_0)
	{
		// A null A_0 throws at EndsWith.
		path = ((!A_0.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) ? gh_eval_ad8.eval_a(A_0, System.IO.Path.DirectorySeparatorChar) : A_0);
	}
}

/*
 * Builds dotted key strings of the form prefix.id or prefix.first.second for index setup, index
 * delete, fetch setup and directory-ready checks, and recovers the prefix from such a key.
 */
#nullable disable

using VeltaZa.Backend.FileSystem;

class SetupKeys
{
	public const string IndexSetup = "Index_Setup";

	public const string IndexDelete = "Index_Delete";

	public const string FetchSetup = "Fetch_Setup";

	public static string IndexSetupKey(FileSystemSource setup)
	{
		return SetupKeys.IndexSetupKey(setup.Id);
	}

	public static string IndexSetupKey(string id)
	{
		return SetupKeys.Combine("Index_Setup", id);
	}

	public static string IndexDeleteKey(string id)
	{
		return SetupKeys.Combine("Index_Delete", id);
	}

	public static string FetchSetupKey(FileSystemSource setup)
	{
		return SetupKeys.FetchSetupKey(setup.Id);
	}

	public static string FetchSetupKey(string id)
	{
		return "Fetch_Setup." + id;
	}

	public static string DirectoryReadyCheckKey(string id)
	{
		return "DirectoryReadyCheck." + id;
	}

	public static string Combine(string prefix, string id)
	{
		return prefix + "." + id;
	}

	public static string Combine(string prefix, string first, string second)
	{
		return $"{prefix}.{first}.{second}";
	}

	public static string GetPrefix(string key)
	{
		// Returns the text before the first dot, so "Index_Setup.42F" gives "Index_Setup"; a key
		// without a dot comes back whole, and dots inside the id do not change the result.
		return key.Split(".")[0];
	}
}

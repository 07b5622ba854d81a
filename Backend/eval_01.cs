using System;
using Priravio.Globalization;

/// <summary>
/// Resolves the first culture that can be found among a list of culture names.
/// </summary>
internal class CultureResolver
{
	/// <summary>
	/// Earlier names win; returns null for an empty array or when nothing resolves.
	/// </summary>
	public static Culture FirstAvailable( params string[] cultureNames )
	{
		if( cultureNames == null )
		{
			throw new ArgumentNullException( "cultureNames" );
		}

		for( int i = 0; i < cultureNames.Length; i++ )
		{
			Culture culture = Culture.eval_a( cultureNames[i] );
			if( culture != null )
			{
				return culture;
			}
		}

		return null;
	}
}

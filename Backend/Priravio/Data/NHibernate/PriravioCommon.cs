using System;


namespace Priravio.Data.NHibernate;

/// <summary>Closing of a scope's session.</summary>
static class PriravioCommon
{
	/// <summary>
	/// Ends a scope's session: writes the data objects the scope changed to the database (when it changed any and the
	/// scope is not being thrown away), clears the session and disposes of it.
	/// </summary>
	/// <param name="session">The scope's session.</param>
	/// <param name="dataObjects">How many data objects the scope saved, deleted or changed.</param>
	/// <param name="disposing">If <see langword="true" />, the changes are discarded.</param>
	public static void AddDataObjects(global::NHibernate.ISession session, int dataObjects, bool disposing)
	{
		if (session == null)
		{
			throw new ArgumentNullException(nameof(session));
		}

		if (!session.IsOpen)
		{
			return;
		}

		try
		{
			if (dataObjects > 0 && !disposing)
			{
				session.Flush();
			}

			session.Clear();
		}
		finally
		{
			session.Dispose();
		}
	}
}

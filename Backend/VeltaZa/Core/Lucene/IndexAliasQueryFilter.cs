/*
 * Holds one query filter's settings (name, alias, field, weight and value list) in readonly fields
 * that are set once by the constructor and read back through getters.
 */
namespace VeltaZa.Core.Lucene
{
	class IndexAliasQueryFilter
	{
		private readonly string name;
		private readonly float weight;
		private readonly string field;
		private readonly string alias;
		private readonly string[] values;

		/// <summary>
		/// Only name is required; alias, field and values default to null and weight defaults to 0.
		/// </summary>
		public IndexAliasQueryFilter(string name, string alias = null, string field = null, float weight = 0f, string[] values = null)
		{
			this.name = name;
			this.alias = alias;
			this.field = field;
			this.weight = weight;
			this.values = values;
		}

		public string GetName()
		{
			return this.name;
		}

		public float GetWeight()
		{
			return this.weight;
		}

		public string GetField()
		{
			return this.field;
		}

		public string GetAlias()
		{
			return this.alias;
		}

		/// <summary>
		/// Returns the stored array itself, so callers share it with this instance; it may be null.
		/// </summary>
		public string[] GetValues()
		{
			return this.values;
		}
	}
}

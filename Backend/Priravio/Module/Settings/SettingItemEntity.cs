namespace Priravio.Module.Settings
{
	/// <summary>
	/// One stored setting: a value (as text, with its data type name) under a key, in a group of a module's feature.
	/// Stored in the table tz_SettingItem.
	/// </summary>
	internal class SettingItemEntity
	{
		public string Id { get; set; }

		public string Key { get; set; }

		public SettingGroup Group { get; set; }

		public string DataType { get; set; }

		public string Value { get; set; }

		public bool IsNullable { get; set; }
	}
}

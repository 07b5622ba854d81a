namespace Priravio.Module.Settings
{
	/// <summary>
	/// The group a setting belongs to: the module and the feature of the module.
	/// </summary>
	internal class SettingGroup
	{
		public string Module { get; set; }

		public string Feature { get; set; }
	}
}

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravio.Module.Settings
{
	/// <summary>
	/// Stores the settings of a group.
	/// </summary>
	internal interface ISettingsRepository
	{
		/// <summary>
		/// Replaces the stored settings of <paramref name="group"/> by <paramref name="aliveSettings"/> (each gets a new id).
		/// </summary>
		Task DeleteByAsync(SettingGroup group, IList<SettingItemEntity> aliveSettings);

		/// <summary>
		/// Selects the settings of <paramref name="group"/> for the repository's next operation.
		/// </summary>
		Task GenerateId(SettingGroup group);
	}
}

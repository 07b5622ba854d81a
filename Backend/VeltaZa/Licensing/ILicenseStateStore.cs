/*
 * Persistence contract for LicenseState, plus reading and writing the time of the last license
 * check.
 */
using System;
using System.Threading.Tasks;

namespace VeltaZa.Licensing;

interface ILicenseStateStore
{
	Task SaveAsync(LicenseState state);

	Task<DateTime> GetLastCheckedAsync();

	Task SetLastCheckedAsync(DateTime lastChecked);

	LicenseState Current { get; }
}

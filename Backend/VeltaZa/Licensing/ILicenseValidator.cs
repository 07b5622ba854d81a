/*
 * License queries over LicenseInfo, covering validity, trial, expiry, activation and features,
 * plus Refresh.
 */
namespace VeltaZa.Licensing;

interface ILicenseValidator
{
	LicenseInfo License { get; }

	void Refresh();

	bool IsValid();

	bool IsTrial();

	bool IsExpired();

	bool IsActivated();

	bool HasFeature(string feature);
}

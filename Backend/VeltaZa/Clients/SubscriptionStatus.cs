using System;

namespace VeltaZa.Clients;

/// <summary>
/// The subscription of an installation as the user portal answers it.
/// </summary>
class SubscriptionStatus
{
	public string SubscriptionType { get; set; }

	public DateTime StartDateUtc { get; set; }

	public DateTime EndDateUtc { get; set; }

	public bool IsLicensed { get; set; }

	public bool IsEnded { get; set; }
}

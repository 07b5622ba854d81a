using System;

namespace VeltaZa.Clients;

/// <summary>
/// The signed-in user's account on the user portal, with the subscription it holds.
/// </summary>
class MyInfo
{
	public string UserId { get; set; }

	public string Username { get; set; }

	public string Email { get; set; }

	public string SubscriptionType { get; set; }

	public DateTime? SubscriptionEndDateUtc { get; set; }
}

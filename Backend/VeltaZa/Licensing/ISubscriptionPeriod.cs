/*
 * Subscription start and end times in UTC, with camel-case JSON names declared on the interface
 * properties.
 */
using System;
using System.Text.Json.Serialization;

namespace VeltaZa.Licensing;

interface ISubscriptionPeriod
{
	[JsonPropertyName("startDateUtc")]
	DateTime StartDateUtc { get; set; }

	[JsonPropertyName("endDateUtc")]
	DateTime EndDateUtc { get; set; }
}

/*
 * Refit client for subscription calls. Both calls post a serialized body with headers supplied by
 * the caller and return a SubscriptionStatus. One sends the client description and the other a
 * license key request.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;

namespace VeltaZa.Clients;

interface ISubscriptionApi
{
	[Post("/api/Subscription/Status")]
	[OperationName("StatusAsync")]
	Task<SubscriptionStatus> StatusAsync([HeaderCollection] IDictionary<string, string> headers, [Body] ClientInfo client, CancellationToken cancellationToken = default);

	[OperationName("ApplyLicenseAsync")]
	[Post("/api/Subscription/ApplyLicenseKey")]
	Task<SubscriptionStatus> ApplyLicenseAsync([HeaderCollection] IDictionary<string, string> headers, [Body] LicenseKeyRequest request, CancellationToken cancellationToken = default);
}

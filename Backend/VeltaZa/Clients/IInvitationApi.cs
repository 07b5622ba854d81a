/*
 * Refit client that posts an invitation code request as the serialized body, with headers supplied
 * by the caller, and returns the reply as a string.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;

namespace VeltaZa.Clients;

interface IInvitationApi
{
	[Post("/api/Invitation/SetFromInvitationCode")]
	[OperationName("SetFromInvitationCodeAsync")]
	Task<string> SetFromInvitationCodeAsync([HeaderCollection] IDictionary<string, string> headers, [Body] InvitationCodeRequest request, CancellationToken cancellationToken = default);
}

/*
 * Refit client for client-app endpoints. Each call takes a header dictionary built by the caller,
 * which Refit sends as request headers.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;

namespace VeltaZa.Clients;

interface IClientAppApi
{
	[Post("/api/ClientApp/SaveClient")]
	[OperationName("SaveClientAsync")]
	Task<int> SaveClientAsync([HeaderCollection] IDictionary<string, string> headers, [Body] ClientInfo client, CancellationToken cancellationToken = default);

	/// <summary>
	/// name and value have no attribute and no URL placeholder, so Refit sends them as query-string
	/// parameters rather than in the body.
	/// </summary>
	[OperationName("AppAsync")]
	[Post("/api/ClientApp/App")]
	Task<string> AppAsync([HeaderCollection] IDictionary<string, string> headers, string name, string value, CancellationToken cancellationToken = default);

	[Get("/api/ClientApp/GetMyInfo")]
	[OperationName("GetMyInfoAsync")]
	Task<MyInfo> GetMyInfoAsync([HeaderCollection] IDictionary<string, string> headers, CancellationToken cancellationToken = default);
}

/*
 * Refit client for account calls. Login and token refresh both post URL-encoded forms to the same
 * token endpoint and differ only in the request type sent. The current-user call takes the whole
 * Authorization header value as a plain string argument.
 */
using System.Threading;
using System.Threading.Tasks;
using Refit;

namespace VeltaZa.Clients;

interface IAccountApi
{
	[Post("/connect/token")]
	[OperationName("Login")]
	Task<TokenResponse> LoginAsync([Body(BodySerializationMethod.UrlEncoded)] LoginRequest request);

	[Post("/connect/token")]
	[OperationName("RefreshToken")]
	Task<TokenResponse> RefreshTokenAsync([Body(BodySerializationMethod.UrlEncoded)] RefreshTokenRequest request);

	[OperationName("GetCurrentUserAsync")]
	[Get("/api/ClientApp/GetCurrentUser")]
	Task<UserInfo> GetCurrentUserAsync([Header("Authorization")] string authorization, CancellationToken cancellationToken = default);

	[Post("/api/Account/SignUp")]
	[OperationName("SignUpAsync")]
	Task<UserInfo> SignUpAsync([Body] SignUpRequest request, CancellationToken cancellationToken = default);
}

/*
 * Implements four HTTP client interfaces by handing every call to a Refit request builder, which
 * turns the matching interface method's declaration into a request sent over the injected
 * HttpClient. Each client class receives an HttpClient and an IRequestBuilder in its constructor
 * and keeps both for its lifetime. A call looks up a delegate by method name and parameter type
 * list, invokes it with the client and the arguments packed in declaration order, and casts the
 * returned object to the Task of the expected result. Every method appears twice, once public and
 * once as an explicit interface implementation, and both build the identical call. Warnings 108
 * and 114, about members hiding inherited ones, are disabled for the client code and restored
 * before the attribute class at the end, which stores a string, an int and a bool for read-only
 * access.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace VeltaZa.Backend.Http
{
    /// <summary>
    /// Static container for the four client classes; being internal, it and its nested clients are
    /// reachable only from this assembly. DebuggerNonUserCode lets the debugger step over these
    /// members when only user code is shown, and ExcludeFromCodeCoverage keeps them out of coverage
    /// results.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    [Preserve]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal static class Generated
    {
        /// <summary>
        /// Client for IAccountApi: login and token refresh return AuthenticateResultModel, while
        /// current-user lookup and sign-up return UserDetailDto; only the last two accept a
        /// cancellation token.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [Preserve]
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public class AccountApi : IAccountApi
        {

            /// <summary>
            /// Transport for every request of this instance; this class sets no base address,
            /// headers or handlers on it, so those come entirely from whoever built the client.
            /// </summary>
            private readonly global::System.Net.Http.HttpClient client;

            /// <summary>
            /// Resolves a method name plus parameter type list to a delegate that builds and sends
            /// the request, so it has to describe IAccountApi's methods for the names used below to
            /// resolve.
            /// </summary>
            private readonly global::Refit.IRequestBuilder requestBuilder;

            /// <summary>
            /// Returns exactly the instance given to the constructor; the methods pass this
            /// property to each delegate, so the property and the field always refer to one object.
            /// </summary>
            public global::System.Net.Http.HttpClient Client
            {
                get
                {
                    return this.client;
                }
            }

            /// <summary>
            /// No null checks are made, so a null client or builder goes unnoticed until the first
            /// call uses it.
            /// </summary>
            public AccountApi(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                this.client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Example: Login(model) looks up "Login" with the type list [LoginModel], invokes the
            /// delegate with (Client, [model]) and casts the object it returns to
            /// Task&lt;AuthenticateResultModel&gt;. With no token parameter, a request started here
            /// cannot be cancelled by the caller.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel> Login(global::VeltaZa.Backend.Dto.Authentication.LoginModel body)
            {
                // The Type array must list the interface method's parameter types exactly and in
                // order for the lookup to find it, and the cast throws InvalidCastException if the
                // delegate's result is not a Task of exactly this result type.
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Authentication.LoginModel)})).Invoke(this.Client, new object[]{body});
            }

            /// <summary>
            /// Same pattern as Login with RefreshTokenModel as the single body argument; the result
            /// type is shared with Login.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel> RefreshToken(global::VeltaZa.Backend.Dto.Authentication.RefreshTokenModel body)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("RefreshToken", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Authentication.RefreshTokenModel)})).Invoke(this.Client, new object[]{body});
            }

            /// <summary>
            /// The null-forgiving operator on contentMode only silences the nullable warning, so a
            /// null value still travels to the delegate in slot 0; the token always sits in slot 1.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto> GetCurrentUserAsync(string? contentMode, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("GetCurrentUserAsync", new global::System.Type[]{
                typeof(string),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{contentMode!, cancellationToken});
            }

            /// <summary>
            /// Sends CreateUserDto as the first argument and the token second; the default token
            /// means callers using the class type may omit it.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto> SignUpAsync(global::VeltaZa.Backend.Dto.Users.CreateUserDto input, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SignUpAsync", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Users.CreateUserDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{input!, cancellationToken});
            }

            /// <summary>
            /// Runs when Login is called through an IAccountApi reference. Its body duplicates the
            /// public method, so any change to the name, type list or argument order must be made
            /// in both, or calls would differ depending on the static type the caller holds.
            /// </summary>
            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel> IAccountApi.Login(global::VeltaZa.Backend.Dto.Authentication.LoginModel body)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Authentication.LoginModel)})).Invoke(this.Client, new object[]{body});
            }

            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel> IAccountApi.RefreshToken(global::VeltaZa.Backend.Dto.Authentication.RefreshTokenModel body)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Authentication.AuthenticateResultModel>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("RefreshToken", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Authentication.RefreshTokenModel)})).Invoke(this.Client, new object[]{body});
            }

            /// <summary>
            /// Explicit counterpart of GetCurrentUserAsync; it builds the same two-slot argument
            /// array as the public version.
            /// </summary>
            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto> IAccountApi.GetCurrentUserAsync(string? contentMode, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("GetCurrentUserAsync", new global::System.Type[]{
                typeof(string),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{contentMode!, cancellationToken});
            }

            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto> IAccountApi.SignUpAsync(global::VeltaZa.Backend.Dto.Users.CreateUserDto input, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Users.UserDetailDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SignUpAsync", new global::System.Type[]{
                typeof(global::VeltaZa.Backend.Dto.Users.CreateUserDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{input!, cancellationToken});
            }
        }

        /// <summary>
        /// Client for IExportApi: every call takes an optional header dictionary as its first
        /// argument and a cancellation token last, returning an int, a string and a ClientMyInfoDto
        /// respectively.
        /// </summary>
        [Preserve]
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [System.Diagnostics.DebuggerNonUserCode()]
        public class ExportApi : IExportApi
        {

            private readonly global::System.Net.Http.HttpClient client;

            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client
            {
                get
                {
                    return this.client;
                }
            }

            /// <summary>
            /// Stores the transport and builder without validation, exactly like the other client
            /// classes.
            /// </summary>
            public ExportApi(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                this.client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// The argument array [header, input, token] follows the type array order; a null
            /// header is still a null element, so the array keeps its length of three and lines up
            /// with the three types.
            /// </summary>
            public global::System.Threading.Tasks.Task<int> SaveClientAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Clients.SaveClientDto input, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<int>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SaveClientAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Clients.SaveClientDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// clientId and appName share the type string, so they are told apart only by position:
            /// swapping them in the argument array would still match the lookup yet send each value
            /// in the other's place.
            /// </summary>
            public global::System.Threading.Tasks.Task<string> AppAsync(global::System.Collections.Generic.IDictionary<string, string>? header, string clientId, string appName, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<string>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("AppAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(string),
                typeof(string),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, clientId!, appName!, cancellationToken});
            }

            /// <summary>
            /// Only the header dictionary and token are forwarded, giving a two-element argument
            /// array.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Clients.ClientMyInfoDto> GetMyInfoAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Clients.ClientMyInfoDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("GetMyInfoAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, cancellationToken});
            }

            /// <summary>
            /// Explicit IExportApi counterpart; keep its type list and argument order identical to
            /// the public SaveClientAsync.
            /// </summary>
            global::System.Threading.Tasks.Task<int> IExportApi.SaveClientAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Clients.SaveClientDto input, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<int>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SaveClientAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Clients.SaveClientDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// Explicit counterpart of AppAsync with the same four slots in the same order.
            /// </summary>
            global::System.Threading.Tasks.Task<string> IExportApi.AppAsync(global::System.Collections.Generic.IDictionary<string, string>? header, string clientId, string appName, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<string>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("AppAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(string),
                typeof(string),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, clientId!, appName!, cancellationToken});
            }

            /// <summary>
            /// Explicit counterpart of GetMyInfoAsync, forwarding header then token.
            /// </summary>
            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Clients.ClientMyInfoDto> IExportApi.GetMyInfoAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Clients.ClientMyInfoDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("GetMyInfoAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, cancellationToken});
            }
        }

        /// <summary>
        /// Client for IInitialApi, which has a single call taking headers, a
        /// SetFromInvitationCodeDto and a token and returning a string.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [Preserve]
        [System.Diagnostics.DebuggerNonUserCode()]
        public class InitialApi : IInitialApi
        {

            private readonly global::System.Net.Http.HttpClient client;

            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client
            {
                get
                {
                    return this.client;
                }
            }

            /// <summary>
            /// Same constructor contract as the other clients: both references are stored
            /// unchecked.
            /// </summary>
            public InitialApi(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                this.client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Example: a call with header h and dto d becomes the lookup
            /// "SetFromInvitationCodeAsync" over [IDictionary&lt;string,string&gt;,
            /// SetFromInvitationCodeDto, CancellationToken] and the delegate invocation with
            /// (Client, [h, d, token]).
            /// </summary>
            public global::System.Threading.Tasks.Task<string> SetFromInvitationCodeAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Initial.SetFromInvitationCodeDto input, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<string>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SetFromInvitationCodeAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Initial.SetFromInvitationCodeDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// Explicit IInitialApi counterpart with the identical lookup and argument array.
            /// </summary>
            global::System.Threading.Tasks.Task<string> IInitialApi.SetFromInvitationCodeAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Initial.SetFromInvitationCodeDto input, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<string>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("SetFromInvitationCodeAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Initial.SetFromInvitationCodeDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }
        }

        /// <summary>
        /// Client for IStatusApi; both of its calls return ClientStatusDto, and StatusAsync takes
        /// the same SaveClientDto type that ExportApi.SaveClientAsync sends.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [Preserve]
        [System.Diagnostics.DebuggerNonUserCode()]
        public class StatusApi : IStatusApi
        {

            private readonly global::System.Net.Http.HttpClient client;

            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client
            {
                get
                {
                    return this.client;
                }
            }

            /// <summary>
            /// Stores the transport and builder shared by both status calls.
            /// </summary>
            public StatusApi(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                this.client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Forwards header, SaveClientDto and token in that order; the result is cast to
            /// Task&lt;ClientStatusDto&gt;.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto> StatusAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Clients.SaveClientDto input, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("StatusAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Clients.SaveClientDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// Same shape as StatusAsync but with ApplyLicenseDto as the body, so the two calls are
            /// distinguished by name and by the second type in the list.
            /// </summary>
            public global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto> ApplyLicenseAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Status.ApplyLicenseDto input, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("ApplyLicenseAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Status.ApplyLicenseDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// Explicit IStatusApi counterpart of StatusAsync; keep it in step with the public
            /// version.
            /// </summary>
            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto> IStatusApi.StatusAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Clients.SaveClientDto input, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("StatusAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Clients.SaveClientDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }

            /// <summary>
            /// Explicit IStatusApi counterpart of ApplyLicenseAsync with the same three slots.
            /// </summary>
            global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto> IStatusApi.ApplyLicenseAsync(global::System.Collections.Generic.IDictionary<string, string>? header, global::VeltaZa.Backend.Dto.Status.ApplyLicenseDto input, global::System.Threading.CancellationToken cancellationToken)
            {
                return (global::System.Threading.Tasks.Task<global::VeltaZa.Backend.Dto.Status.ClientStatusDto>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)this.requestBuilder.BuildRestResultFuncForMethod("ApplyLicenseAsync", new global::System.Type[]{
                typeof(global::System.Collections.Generic.IDictionary<string, string>),
                typeof(global::VeltaZa.Backend.Dto.Status.ApplyLicenseDto),
                typeof(global::System.Threading.CancellationToken)})).Invoke(this.Client, new object[]{header!, input!, cancellationToken});
            }
        }
    }
}
#pragma warning restore 108
#pragma warning restore 114
/// <summary>
/// Attribute that may be applied only to an assembly; AllowMultiple keeps its default of false, so
/// an assembly can carry at most one. ComVisible(false) keeps the type out of COM, and sealed
/// prevents subclassing.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.AttributeUsageAttribute(System.AttributeTargets.Assembly)]
public sealed class DotfuscatorAttribute : System.Attribute
{
    /// <summary>
    /// Holds the string passed as the constructor's version argument; readonly, so it is fixed once
    /// construction ends.
    /// </summary>
    private readonly string dotfuscatorSymbolMappingField;
    private readonly bool dotfuscatorIndentifierRemappingField;
    private readonly int dotfuscatorNameLengthField;
    /// <summary>
    /// Parameters arrive as string, int, bool, a different order from the field declarations, but
    /// each is assigned by name, so the order of the assignments has no effect.
    /// </summary>
    public DotfuscatorAttribute(string version, int nameLength, bool identifierRemapping)
    {
        dotfuscatorSymbolMappingField = version;
        dotfuscatorNameLengthField = nameLength;
        dotfuscatorIndentifierRemappingField = identifierRemapping;
    }
    /// <summary>
    /// Returns the version string unchanged, including null if null was passed.
    /// </summary>
    public string DotfuscatorUIVersion
    {
        get
        {
            return dotfuscatorSymbolMappingField;
        }
    }
    /// <summary>
    /// Returns the bool given as identifierRemapping.
    /// </summary>
    public bool IdentifierRemapping
    {
        get
        {
            return dotfuscatorIndentifierRemappingField;
        }
    }
    /// <summary>
    /// Returns the int given as nameLength; no range is enforced, so zero or negative values come
    /// back as stored.
    /// </summary>
    public int NameLength
    {
        get
        {
            return dotfuscatorNameLengthField;
        }
    }
}

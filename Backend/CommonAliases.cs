// Names 041's account, licence and cloud code uses for classes that stand under their readable names.
// The user portal's requests and answers.
global using LoginRequest = VeltaZa.PasswordTokenRequest;
global using RefreshTokenRequest = VeltaZa.Managers.OAuthClientRefreshTokenRequest;
global using TokenResponse = VeltaZa.Managers.TokenResponse;
// The current subscription (gh_eval_ct) that the licence manager (the account, gh_eval_cz) hands out, and
// LicenseExtensions (gh_eval_dw), which tell whether it has expired.
global using gh_eval_ct = API.Query.DataModels.Subscription;
global using ISubscription = API.Query.DataModels.Subscription;
global using ILicenseManager = global::gh_eval_cz;
global using gh_eval_dw = global::LicenseExtensions;
global using Subscription = API.Query.DataModels.Subscription;
// The licence manager (gh_eval_cz), the cloud client (gh_eval_ea) and the client app service keep the first commit's
// names of what they use: the user portal's Refit clients, the installation, the requests and answers.
global using gh_eval_c1 = VeltaZa.Clients.IAccountApi;
global using gh_eval_c2 = VeltaZa.Clients.IClientAppApi;
global using gh_eval_c3 = VeltaZa.Clients.IInvitationApi;
global using gh_eval_c4 = VeltaZa.Clients.ISubscriptionApi;
global using gh_eval_c5 = global::ApiRequestExecutor;
global using gh_eval_c7 = VeltaZa.Clients.LicenseKeyRequest;
global using gh_eval_c8 = VeltaZa.Clients.ClientInfo;
global using gh_eval_d6 = VeltaZa.Managers.OAuthClientRefreshTokenRequest;
global using gh_eval_df = VeltaZa.Clients.MyInfo;
global using gh_eval_dh = VeltaZa.Clients.InvitationCodeRequest;
global using gh_eval_dq = VeltaZa.Clients.SubscriptionStatus;
global using gh_eval_cp = API.Query.DataModels.Install;
global using gh_eval_d7 = VeltaZa.Managers.TokenResponse;
global using gh_eval_d8 = VeltaZa.PasswordTokenRequest;
global using gh_eval_d9 = VeltaZa.StartupPair;
global using gh_eval_dl = VeltaZa.Clients.UserInfo;
global using gh_eval_dn = VeltaZa.Clients.SignUpRequest;
global using IStartupContext = VeltaZa.Backend.Application.Startup.IStartupContext;
// The kite service (the server clock kept with the current subscription), registered by StartupServiceRegistration.

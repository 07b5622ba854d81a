// Names 041's account, licence and cloud code (helper common) uses for classes that stand under their readable names.
// The user portal's Refit clients (gh_eval_c1..c4) and their requests/answers.
global using gh_eval_c1 = VeltaZa.Clients.IAccountApi;
global using gh_eval_c2 = VeltaZa.Clients.IClientAppApi;
global using gh_eval_c3 = VeltaZa.Clients.IInvitationApi;
global using gh_eval_c4 = VeltaZa.Clients.ISubscriptionApi;
global using gh_eval_c5 = global::ApiRequestExecutor;
global using gh_eval_c7 = VeltaZa.Clients.LicenseKeyRequest;
global using gh_eval_c8 = VeltaZa.Clients.ClientInfo;
global using gh_eval_d5 = VeltaZa.Managers.BaseOAuthClient;
global using gh_eval_d6 = VeltaZa.Managers.OAuthClientRefreshTokenRequest;
global using gh_eval_d7 = VeltaZa.Managers.TokenResponse;
global using gh_eval_d8 = VeltaZa.PasswordTokenRequest;
global using gh_eval_d9 = VeltaZa.StartupPair;
global using gh_eval_df = VeltaZa.Clients.MyInfo;
global using gh_eval_dh = VeltaZa.Clients.InvitationCodeRequest;
global using gh_eval_dl = VeltaZa.Clients.UserInfo;
global using gh_eval_dn = VeltaZa.Clients.SignUpRequest;
global using gh_eval_dq = VeltaZa.Clients.SubscriptionStatus;
global using LoginRequest = VeltaZa.PasswordTokenRequest;
global using RefreshTokenRequest = VeltaZa.Managers.OAuthClientRefreshTokenRequest;
global using TokenResponse = VeltaZa.Managers.TokenResponse;
// The app service of the account (AccountAppService, the first commit's gh_eval_cm).
global using gh_eval_cm = VeltaZa.Backend.AccountAppService;
// AddHttpClients (gh_eval_eb) and what it registers: Refit's settings and System.Text.Json serializer, the base64 helper.
global using gh_eval_eb = global::HttpClientServiceExtensions;
global using gh_eval_na = VeltaZa.Backend.Common.Base64Helper;
global using gh_eval_aj9 = Refit.RefitSettings;
global using gh_eval_akr = Refit.SystemTextJsonContentSerializer;
global using gh_eval_aks = System.Text.Json.Serialization.JsonStringEnumConverter;
// The trial subscription kept on this machine (SubscriptionStore, gh_eval_du) and the subscription model it keeps.
global using gh_eval_du = global::SubscriptionStore;
// The installation and its current subscription (gh_eval_cp, gh_eval_ct); the licence manager that hands it out is the
// account (gh_eval_cz), and LicenseExtensions (gh_eval_dw) tell whether it has expired.
global using gh_eval_cp = API.Query.DataModels.Install;
global using gh_eval_ct = API.Query.DataModels.Subscription;
global using ISubscription = API.Query.DataModels.Subscription;
global using ILicenseManager = global::gh_eval_cz;
global using gh_eval_dw = global::LicenseExtensions;
global using Subscription = API.Query.DataModels.Subscription;
global using IStartupContext = VeltaZa.Backend.Application.Startup.IStartupContext;
// The kite service (the server clock kept with the current subscription), registered by StartupServiceRegistration.
global using gh_eval_cq = API.Query.DataModels.IKiteService;
global using gh_eval_cr = API.Query.DataModels.KiteService;
global using gh_eval_a5 = EnumerableBatching;

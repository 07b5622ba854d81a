// Names 041's account, licence and cloud code uses for classes that stand under their readable names.
// The user portal's Refit clients (IAccountApi..c4) and their requests/answers.
global using LoginRequest = VeltaZa.PasswordTokenRequest;
global using RefreshTokenRequest = VeltaZa.Managers.OAuthClientRefreshTokenRequest;
global using TokenResponse = VeltaZa.Managers.TokenResponse;
// The app service of the account (AccountAppService, the first commit's AccountAppService).
// AddHttpClients (HttpClientServiceExtensions) and what it registers: Refit's settings and System.Text.Json serializer, the base64 helper.
// The trial subscription kept on this machine (SubscriptionStore, SubscriptionStore) and the subscription model it keeps.
// The installation and its current subscription (Install, Subscription); the licence manager that hands it out is the
// account (gh_eval_cz), and LicenseExtensions (LicenseExtensions) tell whether it has expired.
global using ISubscription = API.Query.DataModels.Subscription;
global using ILicenseManager = global::gh_eval_cz;
global using Subscription = API.Query.DataModels.Subscription;
global using IStartupContext = VeltaZa.Backend.Application.Startup.IStartupContext;
// The kite service (the server clock kept with the current subscription), registered by StartupServiceRegistration.

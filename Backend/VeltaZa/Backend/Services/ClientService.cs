/*
 * Keeps the app's single local client record and its subscription in step with the cloud service.
 * InitializeAsync loads the first stored client, or creates one with a 30-day free subscription.
 * It then restores cloud authentication and applies the current subscription. The result is kept
 * in the static _client field, so InitializeAsync must finish before Instance, SyncAsync,
 * GetClientInfoAsync or ActivateAsync are used; until then they throw InvalidOperationException.
 * Most other public methods forward straight to the cloud client. Activation checks that the
 * returned user matches, stores the license as a "Licensed" subscription and notifies
 * subscription-change handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Services
{
    internal partial class ClientService
    {
        public const ClientState DefaultState = ClientState.Default;

        /// <summary>
        /// Static, so every ClientService instance shares one client; it stays null until
        /// InitializeAsync assigns it.
        /// </summary>
        private static Client _client;

        private Repository<Client> _clientRepository;
        private Repository<Subscription> _subscriptionRepository;
        private ICloudClient _cloudClient;
        private readonly ILocalizer _localizer;
        private ILogger<ClientService> _logger;
        private ISystemInfo _systemInfo;
        private ISubscriptionApplier _subscriptionApplier;
        private IEnumerable<ISubscriptionChangedHandler> _subscriptionHandlers;
        private IObjectMapper _mapper;
        /// <summary>
        /// Resolved once from the options at construction time.
        /// </summary>
        private readonly string _dataPath;

        public ClientService(
            ICloudClient cloudClient,
            Repository<Client> clientRepository,
            Repository<Subscription> subscriptionRepository,
            ILocalizer<ClientService> localizer,
            ILogger<ClientService> logger,
            ISystemInfo systemInfo,
            AppOptions options,
            ISubscriptionApplier subscriptionApplier,
            IEnumerable<ISubscriptionChangedHandler> subscriptionHandlers,
            IObjectMapper mapper)
        {
            _cloudClient = cloudClient;
            _clientRepository = clientRepository;
            _subscriptionRepository = subscriptionRepository;
            _localizer = localizer;
            _logger = logger;
            _systemInfo = systemInfo;
            _subscriptionApplier = subscriptionApplier;
            _subscriptionHandlers = subscriptionHandlers;
            _mapper = mapper;
            _dataPath = AppPaths.GetDataPath(options);
        }

        public ClientState State { get; set; }

        public Client Instance
        {
            // Throws until InitializeAsync has set the shared client, so callers fail fast instead
            // of receiving null.
            get { return _client ?? throw new InvalidOperationException("Instance not initialized"); }
        }

        public async Task InitializeAsync()
        {
            // Captured before any repository work so the startup checks receive the moment
            // initialization began, not when they start running.
            var startedAtUtc = Clock.UtcNow();

            var clients = await _clientRepository.GetAllAsync();
            // Only the first stored client is used; any further stored clients are ignored.
            var client = clients.FirstOrDefault();
            if (client == null)
            {
                // One timestamp is reused so start, install and end dates line up exactly; the end
                // date is this instant plus 30 days, and the client copies it.
                var now = Clock.UtcNow();
                var subscription = new Subscription
                {
                    Id = Guid.NewGuid().ToString(),
                    StartDateUtc = now,
                    EndDateUtc = now.AddDays(30d),
                    SubscriptionType = "Free"
                };
                _client = new Client
                {
                    Id = Guid.NewGuid().ToString(),
                    StartDateUtc = now,
                    EndDateUtc = subscription.EndDateUtc,
                    InstallDateUtc = now,
                    CurrentSubscription = subscription
                };
                // The subscription is inserted before the client that references it, and the final
                // flush persists both inserts.
                await _subscriptionRepository.InsertAsync(subscription);
                await _clientRepository.InsertAsync(_client);
                await _clientRepository.FlushAsync();
            }
            else
            {
                _client = client;
            }

            // Restores a previously stored login so later cloud calls are authenticated without
            // logging in again.
            if (_client.User != null)
            {
                _cloudClient.SetAuthentication(_client.User, _client.User.Ticket);
            }

            // Runs on every start, whether the client was just created or loaded from storage.
            await _subscriptionApplier.ApplyAsync(_client.CurrentSubscription);
            // Started in the background and not awaited, so InitializeAsync returns before the
            // startup checks finish.
            _ = Task.Run(() => RunStartupChecksAsync(startedAtUtc));
        }

        public async Task<UserInfo> LoginAsync(LoginRequest request)
        {
            return await _cloudClient.LoginAsync(request);
        }

        public async Task<UserInfo> GetUserAsync(bool refresh = false)
        {
            return await _cloudClient.GetUserAsync(refresh);
        }

        public Task<ServerInfo> GetServerInfoAsync()
        {
            return _cloudClient.GetServerInfoAsync();
        }

        /// <summary>
        /// The cloud sync runs first. The client's subscription is then re-chosen from all locally
        /// stored subscriptions and the client is saved. The returned result is the cloud's, not
        /// the local selection.
        /// </summary>
        public async Task<SyncResult> SyncAsync()
        {
            var client = GetClient();
            var result = await _cloudClient.SyncAsync();
            var subscriptions = await GetSubscriptionsAsync();
            var subscription = SelectSubscription(subscriptions, client);
            client.ApplySubscription(subscription);
            await _clientRepository.UpdateAsync(client);
            return result;
        }

        public Task ChangePasswordAsync(string oldPassword, string newPassword)
        {
            return _cloudClient.ChangePasswordAsync(oldPassword, newPassword);
        }

        public Task<string> CreateOrderAsync(OrderRequest request)
        {
            return _cloudClient.CreateOrderAsync(request);
        }

        public Task<PriceList> GetPricesAsync()
        {
            return _cloudClient.GetPricesAsync();
        }

        /// <summary>
        /// Built from in-memory state and the current time only; no cloud call is made.
        /// </summary>
        public async Task<ClientInfo> GetClientInfoAsync()
        {
            return BuildClientInfo(GetClient(), Clock.UtcNow());
        }

        /// <summary>
        /// Needs an initialized, logged-in client. The cloud result must belong to the same user
        /// before the license is saved locally.
        /// </summary>
        public async Task<License> ActivateAsync(ActivationRequest request)
        {
            var client = GetClient();
            EnsureLoggedIn(client);
            var now = Clock.UtcNow();
            var result = await _cloudClient.ActivateAsync(new ActivateRequest
            {
                Client = BuildClientInfo(client, now),
                Key = request.Key,
                Password = request.Password
            });
            VerifyUser(result, client.User);
            // Reached only after the user check has passed, so a missing license is reported
            // separately from a user mismatch.
            if (result.License == null)
                throw new InvalidOperationException("License not found");

            var license = result.License;
            var subscriptionType = "Licensed";
            await SaveSubscriptionAsync(client.User, CreateSubscription(license, client, subscriptionType));
            // Set on the returned license so the caller sees the same type that was stored.
            license.SubscriptionType = subscriptionType;
            return license;
        }

        public Task<ActivationResult> CheckClientAsync(ClientInfo clientInfo)
        {
            return _cloudClient.CheckClientAsync(clientInfo);
        }

        private Client GetClient()
        {
            if (_client == null)
                throw new InvalidOperationException("Client instance not initialized");

            return _client;
        }

        /// <summary>
        /// Order of preference: the last "Free" subscription in the list, else the first
        /// subscription of any type, else a new Free subscription starting and ending at the
        /// install date. For example, [Licensed A, Free B, Free C] gives C, [Licensed A] gives A,
        /// and an empty list gives the zero-length Free one, which BuildClientInfo reports as ended
        /// once now is past the install date.
        /// </summary>
        private static Subscription SelectSubscription(IList<Subscription> subscriptions, Client client)
        {
            var subscription = FindLastFreeSubscription(subscriptions);
            if (subscription != null)
                return subscription;

            subscription = subscriptions.FirstOrDefault();
            if (subscription != null)
                return subscription;

            return new Subscription
            {
                StartDateUtc = client.InstallDateUtc,
                EndDateUtc = client.InstallDateUtc,
                SubscriptionType = "Free",
                UserId = client.User?.UserId
            };
        }

        /// <summary>
        /// Returns null for a null list; among matches it takes the last, not the first.
        /// </summary>
        private static Subscription FindLastFreeSubscription(IList<Subscription> subscriptions)
        {
            if (subscriptions == null)
                return null;

            return subscriptions.LastOrDefault(x => x.SubscriptionType == "Free");
        }

        private static void EnsureLoggedIn(Client client)
        {
            if (client.User == null)
                throw new InvalidOperationException("User not logged in");
        }

        /// <summary>
        /// Copies the cloud license id and its start and end dates. The user id comes from the
        /// client's logged-in user, or null if there is none.
        /// </summary>
        private static Subscription CreateSubscription(License license, Client client, string subscriptionType)
        {
            if (license == null)
                throw new ArgumentNullException("max");

            return new Subscription
            {
                CloudSubscriptionId = license.Id,
                SubscriptionType = subscriptionType,
                StartDateUtc = Check.NotNull(license.StartDateUtc, "StartDateUtc"),
                EndDateUtc = Check.NotNull(license.EndDateUtc, "EndDateUtc"),
                UserId = client.User?.UserId
            };
        }

        /// <summary>
        /// Compares the result's user id with the client's UserId, falling back to Username when
        /// UserId is null. String != is ordinal, so a difference in letter case alone counts as a
        /// mismatch and throws the captured, localized error.
        /// </summary>
        private void VerifyUser(ActivationResult result, User user)
        {
            var resultUserId = result.GetUserId();
            var expectedUserId = user.UserId ?? user.Username;
            if (resultUserId != expectedUserId)
                throw ErrorLog.Capture(new InvalidOperationException(Localization.Translate(_localizer, "")));
        }

        private static ClientInfo BuildClientInfo(Client client, DateTime now)
        {
            return BuildClientInfo(client, client.User, client.CurrentSubscription, now);
        }

        /// <summary>
        /// Local-time fields are converted from the stored UTC values. UsedDayCount truncates: a
        /// start 10.7 days ago gives 10. IsEnded is strict, so at exactly the end instant the
        /// subscription is not yet ended. TimezoneOffset uses only whole hours of the base offset,
        /// so daylight saving is not included and a +5:30 zone reports 5.
        /// </summary>
        private static ClientInfo BuildClientInfo(Client client, User user, Subscription subscription, DateTime now)
        {
            var info = new ClientInfo
            {
                ClientId = client.Id,
                InstallDateUtc = client.InstallDateUtc
            };
            info.Subscription = new SubscriptionInfo
            {
                InstallDate = client.InstallDateUtc.ToLocalTime(),
                InstallDateUtc = client.InstallDateUtc,
                StartDate = subscription.StartDateUtc.ToLocalTime(),
                StartDateUtc = subscription.StartDateUtc,
                TimezoneOffset = TimeZoneInfo.Local.BaseUtcOffset.Hours,
                IsEnded = now > subscription.EndDateUtc,
                IsLicensed = subscription.SubscriptionType == "Licensed",
                EndDate = subscription.EndDateUtc.ToLocalTime(),
                EndDateUtc = subscription.EndDateUtc,
                LicenseEndDate = subscription.EndDateUtc.ToLocalTime(),
                LicenseEndDateUtc = subscription.EndDateUtc,
                UsedDayCount = (int)(now - subscription.StartDateUtc).TotalDays,
                LeftDayCount = (int)(subscription.EndDateUtc - client.InstallDateUtc).TotalDays,
                SubscriptionType = subscription.SubscriptionType
            };
            // The version, platform, user id and local IPv4 address are added after the
            // subscription block; the address may be null.
            info.Version = AppVersion.Get();
            info.OSPlatformName = Platform.GetOSPlatformName();
            info.UserId = user?.UserId;
            info.Ip = GetLocalIpAddress();
            return info;
        }

        /// <summary>
        /// Reuses the stored subscription with the same cloud id, taking the one with the latest
        /// end date, instead of inserting a duplicate. Otherwise it gives the subscription a new
        /// local id and inserts it. A subscription without a cloud id is always inserted.
        /// </summary>
        private async Task<Subscription> SaveSubscriptionAsync(User user, Subscription subscription)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (subscription == null)
                throw new ArgumentNullException("subscription");

            var client = Instance;
            var cloudSubscriptionId = subscription.CloudSubscriptionId;

            Subscription saved = null;
            if (cloudSubscriptionId != null)
            {
                saved = _subscriptionRepository
                    .Where(x => x.CloudSubscriptionId == cloudSubscriptionId)
                    .OrderByDescending(x => x.EndDateUtc)
                    .FirstOrDefault();
            }

            if (saved == null)
            {
                subscription.Id = Guid.NewGuid().ToString();
                await _subscriptionRepository.InsertAsync(subscription);
                saved = subscription;
            }

            // The client is pointed at the stored record and then persisted before the
            // subscription is applied and announced.
            client.ApplySubscription(user, saved);
            await _clientRepository.UpdateAsync(client);
            await _subscriptionApplier.ApplyAsync(subscription);

            var changedEvent = _mapper.Map<SubscriptionChangedEvent>(subscription);
            // Handlers run one after another. An exception from one is swallowed, so the rest
            // still run and activation is not failed by a handler.
            foreach (var handler in _subscriptionHandlers)
            {
                try
                {
                    await handler.HandleAsync(changedEvent);
                }
                catch (Exception)
                {
                }
            }

            return saved;
        }

        private async Task<IList<Subscription>> GetSubscriptionsAsync()
        {
            return await _subscriptionRepository.GetAllAsync();
        }

        /// <summary>
        /// Returns the first IPv4 address from the DNS host entry. Only if the DNS lookup throws
        /// does it fall back to scanning network interfaces. A lookup that succeeds with no IPv4
        /// address returns null without trying the fallback.
        /// </summary>
        private static string GetLocalIpAddress()
        {
            try
            {
                var addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                foreach (var address in addresses)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                        return address.ToString();
                }

                return null;
            }
            catch (Exception)
            {
                try
                {
                    foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Only Ethernet and Wi-Fi interfaces are considered, so loopback, tunnel
                        // and other interface types are skipped.
                        if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet
                            && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                            continue;
                        // Interfaces that are down are skipped, so an address is taken only from a
                        // connected adapter.
                        if (networkInterface.OperationalStatus != OperationalStatus.Up)
                            continue;

                        foreach (var unicast in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
                                return unicast.Address.ToString();
                        }
                    }

                    return null;
                }
                catch (Exception)
                {
                    // Any failure while listing interfaces also ends in null, so building client
                    // info never fails because of address lookup.
                    return null;
                }
            }
        }
    }
}

/*
 * Keeps one subscription in memory and persists it as JSON in a file under the local application
 * data folder. InitializeAsync must run first: it loads that file through the mapper or, if there
 * is none, creates and saves a 30-day trial. Until then GetSubscription returns null and IsExpired
 * reports true. SetSubscription rewrites the file and then replaces the cached copy.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;

internal sealed class SubscriptionStore : ISubscriptionStore
    {
        private IObjectMapper _mapper;
        private Subscription _subscription;

    public IServiceContext ServiceContext { get; set; }

    public SubscriptionStore(IObjectMapper mapper)
    {
        this._mapper = mapper;
    }
    public string GetSubscriptionFilePath()
    {
        // Building the path creates the Gui folder when it is missing, so callers may write to the
        // returned path directly.
        string text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Gui");
        if (!Directory.Exists(text))
        {
            Directory.CreateDirectory(text);
        }
        return Path.Combine(text, "plugin.dll");
    }

    public Subscription GetSubscription() => this._subscription;

    public bool IsExpired()
    {
        DateTime dt = SystemClock.GetNow();
        if (this._subscription != null)
        {
            // The comparison is inclusive: an expiry equal to now counts as expired, unlike the
            // strict comparison in LicenseExtensions.
            return this._subscription.GetExpiryDate() <= dt;
        }
        return true;
    }

    public async Task InitializeAsync(IStartupContext context)
    {
        string path = this.GetSubscriptionFilePath();
        if (File.Exists(path))
        {
            string json = await File.ReadAllTextAsync(path);
            SubscriptionData data = JsonSerializer.Deserialize<SubscriptionData>(json);
            this._subscription = this._mapper.Map<SubscriptionData, Subscription>(data);
        }
        else
        {
            DateTime create = SystemClock.GetNow();
            DateTime expiry = create.AddDays(30);
            Subscription trial = new Subscription(Guid.NewGuid().ToString(), null, "Free", create, expiry, null);
            this.SetSubscription(trial);
        }
    }
    public void SetSubscription(Subscription subscription)
    {
        string text = JsonSerializer.Serialize(this._mapper.Map<Subscription, SubscriptionData>(subscription));
        string path = this.GetSubscriptionFilePath();
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.WriteAllText(path, text);
        // The cache is assigned only after the write, so if writing throws, the cached
        // subscription stays as it was.
        this._subscription = subscription;
    }

}

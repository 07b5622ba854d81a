using System.Threading.Tasks;

/// <summary>
/// The subscription of this installation kept on this machine (the 30-day trial until a licence replaces it).
/// </summary>
internal interface ISubscriptionStore
{
    Subscription GetSubscription();

    bool IsExpired();

    Task InitializeAsync(IStartupContext context);

    void SetSubscription(Subscription subscription);
}

/*
 * Holds one install record with its UTC dates, its current subscription and an optional user;
 * SetToUser and SetToFree switch which user and subscription the install points at.
 */
using System;
namespace API.Query.DataModels
{
    public class Install
    {
        #region default properties
        public string Id { get; set; }
        public DateTime InstallDateUtc { get; set; }
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        #endregion
        #region references
        public Subscription CurrentSubscription { get; set; }
        public User User { get; set; }
        #endregion
        #region methods

        public void SetToUser(User user, Subscription subscription)
        {
            this.User = user;
            // The subscription must be non-null, but the user may be null.
            this.CurrentSubscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
        }

        public void SetToFree(Subscription free)
        {
            // The null check throws before User is cleared, so a rejected call leaves the user as
            // it was.
            this.CurrentSubscription = free ?? throw new ArgumentNullException(nameof(free));
            this.User = null;
        }
        #endregion
    }
}

using System;
using System.Threading.Tasks;
namespace API.Query.DataModels
{
    /// <summary>
    /// 读取订阅的时间
    /// </summary>
    public static class SubscriptionClock
    {
        /// <summary>
        /// 订阅的结束日期（UTC）
        /// </summary>
        public static Task<DateTime> ReadEndDateUtcAsync(Subscription subscription)
        {
            if (subscription == null)
                throw new ArgumentNullException(nameof(subscription));
            return Task.FromResult(subscription.EndDateUtc);
        }
    }
}

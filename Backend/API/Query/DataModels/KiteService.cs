/*
 * Keeps a current subscription and a stored "current UTC time" that callers read and write through
 * async methods. InitAsync must run first: it records the subscription and seeds the stored time
 * from the end date that SubscriptionClock reads for that subscription. After that, the get and
 * set methods read or overwrite the same private field on the thread pool.
 */
using System;
using System.Threading.Tasks;
using VeltaZa.Core;
using VeltaZa.Common;
namespace API.Query.DataModels
{
    /// <summary>
    /// 风筝调用的服务
    /// </summary>
    public class KiteService : IKiteService
    {
        Subscription subscription;
        DateTime dateTimeUtcNow;

        public async Task InitAsync(Subscription subscription)
        {
            SubscriptionOfCurrent = subscription;
            DateTime endDateUtc = await SubscriptionClock.ReadEndDateUtcAsync(subscription);
            // The stored clock starts at the subscription's end date, not at the real current
            // time.
            DateTimeUtcNow = KiteMethod.NoNullDateTime(endDateUtc, "EndDateUtc");
        }

        /// <summary>
        /// 当前订阅关联
        /// </summary>
        public Subscription SubscriptionOfCurrent
        {
            get => subscription;
            private set => subscription = value;
        }

        /// <summary>
        /// 获取保存的当前UTC时间
        /// </summary>
        /// <returns></returns>
        public Task<DateTime> GetServerDateTimeUtcNowAsync()
        {
            // This returns the stored value, not the system clock. Before InitAsync or a set call,
            // it is default(DateTime).
            return Task.Run(GetCurrentDateTime);

            DateTime GetCurrentDateTime()
            {
                return DateTimeUtcNow;
            }
        }

        public Task SetServerDateTimeUtcNowAsync(DateTime utcDateTime)
        {
            return Task.Run(() => DateTimeUtcNow = KiteMethod.NoNullDateTime(utcDateTime, "dateTime"));
        }

        private DateTime DateTimeUtcNow
        {
            get => dateTimeUtcNow;
            set => dateTimeUtcNow = value;
        }
    }
}

using System;
using System.Threading.Tasks;
namespace API.Query.DataModels
{
    /// <summary>
    /// 风筝服务：当前订阅与保存的服务器UTC时间
    /// </summary>
    public interface IKiteService
    {
        Task InitAsync(Subscription subscription);

        Subscription SubscriptionOfCurrent { get; }

        Task<DateTime> GetServerDateTimeUtcNowAsync();

        Task SetServerDateTimeUtcNowAsync(DateTime utcDateTime);
    }
}

/*
 * Pairs a kernel id with a user agent string, both set by the constructor, and the empty
 * SubscriptionNode mapping class adds nothing to them.
 */
namespace API.Query.DataModels
{
    /// <summary>
    /// Subscription实体记录节点类
    /// </summary>
    public class SubscriptionNode
    {
        public SubscriptionNode(string kernelId, string userAgent)
        {
            KernelId = kernelId;
            UserAgent = userAgent;
        }

        /// <summary>
        /// 风筝唯一Id
        /// </summary>
        /// <returns></returns>
        public string KernelId { get; set; }

        public string UserAgent { get; set; }
    }
}

/*
 * Declares an empty class that does not derive from ClassMap, so it maps nothing.
 */
namespace API.Query.DataModels
{
    public class ORMapPingOfSubscriptionNode
    {
    }
}

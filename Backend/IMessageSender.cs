using System.Threading.Tasks;

/// <summary>Shows a message to the clients (HubMessenger: the hub's "Message").</summary>
internal interface IMessageSender
{
    Task Send(string message);
}

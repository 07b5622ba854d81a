/*
 * Broadcasts messages to every client connected to the SignalR hub, through the injected hub
 * context. The typed helpers wrap the text in a ClientMessage: debug and alert set Type, while
 * error, warning, success and information set Level. All of them then go through SendMessageAsync,
 * which invokes the client method "Message". SendAsync and SendCoreAsync send any method name and
 * arguments to the same audience.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

internal class HubMessenger : IMessageSender
{
	private readonly IHubContext<AutoStartupHub> _hubContext;

	public IHubContext<AutoStartupHub> HubContext
	{
		get
		{
			return _hubContext;
		}
	}

	public IHubClients Clients
	{
		get
		{
			return _hubContext.Clients;
		}
	}

	public HubMessenger(IHubContext<AutoStartupHub> hubContext)
	{
		_hubContext = hubContext;
	}

	public Task SendDebugAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Type = "Debug"
		});
	}

	public Task SendAlertAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Type = "Alert"
		});
	}

	public Task SendErrorAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Level = "Error"
		});
	}

	public Task SendWarningAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Level = "Warning"
		});
	}

	public Task SendSuccessAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Level = "Success"
		});
	}

	/// <summary>
	/// A shorthand that reports the text at Information level.
	/// </summary>
	public Task Send(string message)
	{
		return SendInformationAsync(message);
	}

	public Task SendInformationAsync(string message)
	{
		return SendMessageAsync(new ClientMessage
		{
			Message = message,
			Level = "Information"
		});
	}

	public Task SendMessageAsync(ClientMessage message)
	{
		return ClientProxyExtensions.SendAsync(Clients.All, "Message", message, default(CancellationToken));
	}

	public Task SendAsync(string method, object arg, CancellationToken cancellationToken = default(CancellationToken))
	{
		return ClientProxyExtensions.SendAsync(Clients.All, method, arg, cancellationToken);
	}

	/// <summary>
	/// Unlike SendAsync, the array is passed as is, so each element reaches the client method as a
	/// separate argument.
	/// </summary>
	public Task SendCoreAsync(string method, object?[] args, CancellationToken cancellationToken = default(CancellationToken))
	{
		return Clients.All.SendCoreAsync(method, args, cancellationToken);
	}
}

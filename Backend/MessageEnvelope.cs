/// <summary>
/// A message as handed to an <see cref="IMessageHandler"/> or <see cref="IEventHandler"/>: the message object it carries.
/// </summary>
internal sealed class MessageEnvelope {
    public MessageEnvelope(object message) {
        Message = message;
    }

    public object Message { get; }
}

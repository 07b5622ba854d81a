internal interface IMessageHandler {
    public Task HandleAsync(MessageEnvelope message);
}

internal interface IEventHandler {
    public Task HandleEventAsync(MessageEnvelope message);

}

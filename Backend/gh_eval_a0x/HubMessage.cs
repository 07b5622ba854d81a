namespace gh_eval_a0x;

/// <summary>A message to the clients' hub carrying one value.</summary>
internal record HubMessage<T>(T Data);

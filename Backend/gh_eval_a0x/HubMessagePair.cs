namespace gh_eval_a0x;

/// <summary>A message to the clients' hub carrying two values (a source and the reason its removal failed).</summary>
internal record HubMessagePair<T1, T2>(T1 Item1, T2 Item2);

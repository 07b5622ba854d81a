namespace VeltaZa.Backend.Application.Startup;

/// <summary>
///     The outcome of the boot that prepares the program's data store: a code (0 on success) and a message.
/// </summary>
internal class BootStartupResult
{
    public const int SuccessCode = 0;

    public BootStartupResult(int code, string message)
    {
        Code = code;
        Message = message;
    }

    public BootStartupResult(BootStartupResult result, string message) : this(result.Code, message)
    {
    }

    public int Code { get; }

    public string Message { get; }

    public bool IsSuccess => Code == SuccessCode;

    public static BootStartupResult Success() => new(SuccessCode, "OK");

    public static BootStartupResult Failure(int code, string message) => new(code, message);

    public override string ToString() => $"{Code}: {Message}";
}

// Stand-in for the user portal (the outside server of sign-in, subscriptions and licence keys): runs on 127.0.0.1.
//   dotnet run --project stubs/UserPortal -- --urls=http://127.0.0.1:18232
namespace UserPortal;

public static class Program
{
    public static void Main(string[] args)
    {
        UserPortalServer.Create(args).Run();
    }
}

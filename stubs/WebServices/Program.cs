// Stands in for the matchmaking web service (MainTarget.aspx) that ZenmevelWebServices posts to. Runs on this
// machine on loopback only:  dotnet run --project stubs/WebServices  (Enter stops it).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        using (MatchmakingService service = new MatchmakingService())
        {
            service.Start(args.Length > 0 ? int.Parse(args[0]) : MatchmakingService.DefaultPort);
            Console.WriteLine("Matchmaking stand-in on " + service.Prefix + "MainTarget.aspx; Enter stops it.");
            Console.ReadLine();
        }
    }
}

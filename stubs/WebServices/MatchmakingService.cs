// Stands in for the matchmaking web service (MainTarget.aspx) that ZenmevelWebServices posts forms to. It holds
// host advertisements and answers:
//   BionicGetRecentHostAdvertisements  (StartingPage, ExcludeRecordsWithNoRoom, ExcludeRecordsWithDifferentVersion,
//       ExcludeServerNamesNotContaining, SortOption, SortUsingDescending): one line per host, fields joined by '|':
//       address (IPv4 as the int FindInternetGames reads) | version number | connected | max | accounts | turn |
//       server name | port | world level | action difficulty | posted (unix seconds); 100 a page, newest first
//       unless sorted.
//   BionicPostHostAdvertisement (IPAddress, VersionNumber, CurrentConnectedPlayers, MaxConnectedPlayers,
//       TotalPlayerAccounts, TurnNumber, ServerName, PortNumber, WorldLevel, ActionDifficulty): adds or replaces
//       the advertisement of that address and port. Nothing in the program posts one; tests do.
// Every request also carries ServiceName and GameVersion. Listens on localhost only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public sealed class MatchmakingService : IDisposable
{
    public const int DefaultPort = 53231;
    public const int HostsPerPage = 100;
    /// <summary>Advertisements older than this are no longer "recent".</summary>
    public static readonly TimeSpan RecentFor = TimeSpan.FromMinutes(15);

    private class Advertisement
    {
        public IPAddress Address;
        public string GameVersion, ServerName;
        public int VersionNumber, Connected, Max, Accounts, Turn, Port, WorldLevel, ActionDifficulty;
        public DateTime Posted;
    }

    private readonly HttpListener listener = new HttpListener();
    private readonly List<Advertisement> advertisements = new List<Advertisement>();
    public string Prefix { get; private set; }

    public void Start(int port)
    {
        Prefix = "http://localhost:" + port + "/";
        listener.Prefixes.Add(Prefix);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }

    private void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); }
        catch (Exception) { return; } // stopped
        listener.BeginGetContext(OnRequest, null);
        string answer;
        int status = 200;
        try
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            answer = Answer(ReadForm(body));
        }
        catch (Exception e)
        {
            status = 400;
            answer = e.Message;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    /// <summary>Fields of a url-encoded form; the first value of a key wins (the service fields come first).</summary>
    private static Dictionary<string, string> ReadForm(string body)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            if (!form.ContainsKey(key)) form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    private string Answer(Dictionary<string, string> form)
    {
        string service;
        form.TryGetValue("ServiceName", out service);
        lock (advertisements)
        {
            advertisements.RemoveAll(a => DateTime.UtcNow - a.Posted > RecentFor);
            switch (service)
            {
                case "BionicGetRecentHostAdvertisements": return List(form);
                case "BionicPostHostAdvertisement": Post(form); return "OK";
                default: throw new ArgumentException("Unknown service: " + service);
            }
        }
    }

    private static string Field(Dictionary<string, string> form, string key, string fallback = "")
    {
        string value;
        return form.TryGetValue(key, out value) ? value : fallback;
    }
    private static int Number(Dictionary<string, string> form, string key) { return int.Parse(Field(form, key, "0")); }
    private static bool Flag(Dictionary<string, string> form, string key) { string v = Field(form, key).ToLowerInvariant(); return v == "1" || v == "true"; }

    private void Post(Dictionary<string, string> form)
    {
        Advertisement ad = new Advertisement
        {
            Address = IPAddress.Parse(Field(form, "IPAddress")), GameVersion = Field(form, "GameVersion"), ServerName = Field(form, "ServerName").Replace("|", "").Replace("\n", " "),
            VersionNumber = Number(form, "VersionNumber"), Connected = Number(form, "CurrentConnectedPlayers"), Max = Number(form, "MaxConnectedPlayers"),
            Accounts = Number(form, "TotalPlayerAccounts"), Turn = Number(form, "TurnNumber"), Port = Number(form, "PortNumber"),
            WorldLevel = Number(form, "WorldLevel"), ActionDifficulty = Number(form, "ActionDifficulty"), Posted = DateTime.UtcNow
        };
        if (ad.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            throw new ArgumentException("Only IPv4 addresses can be listed");
        advertisements.RemoveAll(a => a.Address.Equals(ad.Address) && a.Port == ad.Port);
        advertisements.Add(ad);
    }

    private string List(Dictionary<string, string> form)
    {
        string version = Field(form, "GameVersion"), nameFilter = Field(form, "ExcludeServerNamesNotContaining");
        IEnumerable<Advertisement> found = advertisements.Where(a =>
            (!Flag(form, "ExcludeRecordsWithNoRoom") || a.Connected < a.Max)
            && (!Flag(form, "ExcludeRecordsWithDifferentVersion") || a.GameVersion == version)
            && (nameFilter.Length == 0 || a.ServerName.IndexOf(nameFilter, StringComparison.OrdinalIgnoreCase) >= 0));
        Func<Advertisement, IComparable> key;
        switch (Field(form, "SortOption", "None"))
        {
            case "ServerName": key = a => a.ServerName; break;
            case "NumberOfConnectedPlayers": key = a => a.Connected; break;
            case "NumberOfPlayerAccounts": key = a => a.Accounts; break;
            case "WorldLevel": key = a => a.WorldLevel; break;
            case "TurnNumber": key = a => a.Turn; break;
            case "GameVersion": key = a => a.VersionNumber; break;
            case "ActionDifficulty": key = a => a.ActionDifficulty; break;
            default: key = null; break;
        }
        if (key == null) found = found.OrderByDescending(a => a.Posted);
        else found = Flag(form, "SortUsingDescending") ? found.OrderByDescending(key) : found.OrderBy(key);
        StringBuilder answer = new StringBuilder();
        foreach (Advertisement a in found.Skip(Math.Max(0, Number(form, "StartingPage")) * HostsPerPage).Take(HostsPerPage))
            answer.Append(BitConverter.ToInt32(a.Address.GetAddressBytes(), 0)).Append('|').Append(a.VersionNumber).Append('|').Append(a.Connected).Append('|')
                .Append(a.Max).Append('|').Append(a.Accounts).Append('|').Append(a.Turn).Append('|').Append(a.ServerName).Append('|').Append(a.Port).Append('|')
                .Append(a.WorldLevel).Append('|').Append(a.ActionDifficulty).Append('|').Append(new DateTimeOffset(a.Posted).ToUnixTimeSeconds()).Append('\n');
        return answer.ToString();
    }
}

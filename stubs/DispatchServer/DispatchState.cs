// Stand-in for the dispatch server's data and driver sessions, which can't be had here.

using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DispatchServer
{
    /// <summary>
    /// A driver from the data file.
    /// </summary>
    public sealed record Driver(string Login, string Password, string Name);

    /// <summary>
    /// A menu item from the data file: the name per language and the portal link with its query.
    /// </summary>
    public sealed record MenuEntry(Dictionary<string, string> Name, string Link);

    /// <summary>
    /// The last position a driver's app reported.
    /// </summary>
    public sealed record DriverPosition(double Lat, double Lon, int Accuracy, int Heading, long Time);

    /// <summary>
    /// The contents of dispatch-data.json. Cities stay JSON objects so every key is sent as written.
    /// </summary>
    public sealed class DispatchData
    {
        public List<JsonObject> Cities { get; set; } = new();

        public List<Driver> Drivers { get; set; } = new();

        public List<MenuEntry> Menu { get; set; } = new();

        public static DispatchData Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            return JsonSerializer.Deserialize<DispatchData>(File.ReadAllText(path), options)!;
        }
    }

    /// <summary>
    /// Everything the server holds in memory, in concurrent collections since requests come
    /// concurrently.
    /// </summary>
    public sealed class DispatchState
    {
        public DispatchState(DispatchData data)
        {
            Data = data;
        }

        public DispatchData Data { get; }

        /// <summary>Session id (the portal cookie) to driver login.</summary>
        public ConcurrentDictionary<string, string> Sessions { get; } = new();

        /// <summary>Driver login to last reported position.</summary>
        public ConcurrentDictionary<string, DriverPosition> Positions { get; } = new();

        /// <summary>Push token to its driver login and type; a token belongs to one driver.</summary>
        public ConcurrentDictionary<string, (string Login, string Type)> Tokens { get; } = new();

        /// <summary>Driver login to queued order texts.</summary>
        public ConcurrentDictionary<string, ConcurrentQueue<string>> Orders { get; } = new();

        /// <summary>
        /// Returns the driver whose session this is, or null for an unknown or empty id.
        /// </summary>
        public Driver? DriverBySession(string? cookie)
        {
            return cookie != null && Sessions.TryGetValue(cookie, out var login)
                ? Data.Drivers.FirstOrDefault(d => d.Login == login) : null;
        }

        /// <summary>The driver's order queue, made on first use.</summary>
        public ConcurrentQueue<string> Queue(string login)
        {
            return Orders.GetOrAdd(login, _ => new ConcurrentQueue<string>());
        }

        /// <summary>
        /// A copy of the whole state, with tokens grouped per driver, for /dispatch/state.
        /// </summary>
        public object Snapshot()
        {
            return new
            {
                sessions = Sessions.ToDictionary(),
                positions = Positions.ToDictionary(),
                tokens = Tokens.GroupBy(t => t.Value.Login)
                    .ToDictionary(g => g.Key, g => g.ToDictionary(t => t.Key, t => t.Value.Type)),
                orders = Orders.ToDictionary(p => p.Key, p => p.Value.ToArray()),
            };
        }
    }
}

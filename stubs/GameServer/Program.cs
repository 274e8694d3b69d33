// Stand-in of the game server (a whole game server is not rebuilt): the console entry.
// Usage: GameServer [port] [--catalog PATH] [--bundles PATH] [--api-disabled] [--match-disabled] [--no-event]
//        [--app-version X] [--bundle-version N] [--system-message TEXT]
// Each switch can also come from the environment: GAMESERVER_API_DISABLED=1, GAMESERVER_APP_VERSION=9.9.9, ...
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string catalog = Option(args, "catalog"), bundles = Option(args, "bundles");
            if (args.Length > 0 && int.TryParse(args[0], out var p))
                port = p;

            var server = new GameServer();
            server.onCall += Console.WriteLine;
            server.Start(port, catalog, bundles);
            var s = server.Settings;
            if (Flag(args, "api-disabled"))
                s.ApiEnabled = false;
            if (Flag(args, "match-disabled"))
                s.MatchEnabled = false;
            if (Flag(args, "no-event"))
                s.EventEnabled = false;
            s.AppVersion = Option(args, "app-version");
            s.SystemMessage = Option(args, "system-message");
            if (int.TryParse(Option(args, "bundle-version"), out var bundleVersion))
                s.BundleVersion = bundleVersion;

            Console.WriteLine($"Game server stand-in listening on {server.Url} (api: {server.Url}api/<Method>, bundles: {server.Url}bundles/)");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }

        private static string Option(string[] args, string name)
        {
            int i = Array.IndexOf(args, "--" + name);
            if (i >= 0 && i + 1 < args.Length)
                return args[i + 1];
            var env = Environment.GetEnvironmentVariable("GAMESERVER_" + name.ToUpperInvariant().Replace('-', '_'));
            return string.IsNullOrEmpty(env) ? null : env;
        }

        private static bool Flag(string[] args, string name)
        {
            var env = Environment.GetEnvironmentVariable("GAMESERVER_" + name.ToUpperInvariant().Replace('-', '_'));
            return Array.IndexOf(args, "--" + name) >= 0 || env == "1" || env == "true";
        }
    }
}

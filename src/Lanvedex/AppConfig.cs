using System;

namespace Lanvedex
{
    public static class AppConfig
    {
        /// <summary>
        /// True when the app version is not older than the version the server asks for (dotted numbers).
        /// </summary>
        public static bool CheckAppVersion(string serverVersion, string appVersion)
        {
            string[] server = (serverVersion ?? "").Split('.');
            string[] app = (appVersion ?? "").Split('.');
            for (int i = 0; i < Math.Max(server.Length, app.Length); i++)
            {
                int s = 0, a = 0;
                if (i < server.Length) int.TryParse(server[i], out s);
                if (i < app.Length) int.TryParse(app[i], out a);
                if (a != s) return a > s;
            }
            return true;
        }
    }
}

// Plain stand-ins of the platform services the game's own SocialHandler, AdsController and DynamicLinkManager wrap:
// sign-in (the user named by the setting LIGA_SOCIAL_USER="id:name:email", none by default), rewarded ads, short dynamic links.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace StandIn.SignIn
{
    public class SignInUser
    {
        public string Id { get; }
        public string Name { get; }
        public string Email { get; }

        public SignInUser(string id, string name, string email)
        {
            Id = id;
            Name = name;
            Email = email;
        }

        // "id:name:email"; null for an empty setting.
        public static SignInUser Parse(string setting)
        {
            if (string.IsNullOrEmpty(setting))
                return null;
            string[] parts = setting.Split(':');
            return new SignInUser(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
        }
    }

    public static class SignInService
    {
        // The account signed in on the device; tests may set it (null = none).
        public static SignInUser User { get; set; } = SignInUser.Parse(Environment.GetEnvironmentVariable("LIGA_SOCIAL_USER"));

        // Answers at once, on the calling thread: (true, user) or (false, null) when no account is signed in.
        public static void Authenticate(Action<bool, SignInUser> callback)
        {
            SignInUser user = User;
            Debug.Log(user == null ? "SignIn: no account" : "SignIn: " + user.Id);
            callback(user != null, user);
        }
    }
}

namespace StandIn.Ads
{
    public class RewardedAd
    {
        public bool IsLoaded { get; private set; }

        public void Load(string adUnitId, Action<bool> loaded)
        {
            IsLoaded = true;
            Debug.Log("Ads: rewarded ad loaded for " + adUnitId);
            loaded?.Invoke(true);
        }

        // Shows the loaded ad to its end (rewarded); an ad is shown once.
        public void Show(Action<bool> rewarded)
        {
            bool shown = IsLoaded;
            IsLoaded = false;
            Debug.Log(shown ? "Ads: rewarded ad shown" : "Ads: no ad loaded");
            rewarded?.Invoke(shown);
        }
    }
}

namespace StandIn.DynamicLinks
{
    public static class DynamicLinks
    {
        public static bool IsAvailable { get { return true; } }

        // The same long link always gives the same short link.
        public static void GetShortLink(string longLink, Action<string> onLink)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(longLink ?? ""));
            onLink?.Invoke("https://lp.page.link/" + Convert.ToHexString(hash, 0, 4).ToLowerInvariant());
        }
    }
}

// The start (Start scene as its file builds it, StartController) against the server stand-in started here, and
// its error paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn.SignIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace LigaPirata.Tests
{
    public class StartTests : TestWorld
    {
        private readonly List<string> steps = new List<string>();

        // A new start of the program (the persistent folder stays).
        private void Restart()
        {
            steps.Clear();
            Relaunch();
        }

        // Runs frames until the condition holds, noting each preloader step shown.
        private bool Run(Func<bool> until, int frames = 6000)
        {
            return Engine.RunUntil(() =>
            {
                var text = Text("PreloaderView/statusText");
                if (!string.IsNullOrEmpty(text) && !steps.Contains(text))
                    steps.Add(text);
                return until();
            }, frames);
        }

        private static bool InMenu() => Engine.Scene == "Menu";

        // The nickname view is open and its Start has run (its buttons listen).
        private bool NicknameAsked()
        {
            bool asked = Run(() => steps.LastOrDefault() == "Input user nickname");
            Engine.Step();
            return asked;
        }

        [Fact]
        public void First_start_as_guest_asks_a_valid_nickname_loads_everything_and_enters_the_menu()
        {
            Engine.LoadScene(0);
            Assert.True(NicknameAsked());
            Ui.Type("InputNicknameView/inputField", "B");
            Assert.False(Ui.Click("InputNicknameView/okButton"));
            Ui.Type("InputNicknameView/inputField", "Bob_1");
            Click("InputNicknameView/okButton");
            Assert.True(Run(InMenu));

            Assert.Equal("Bob_1", server.State.Users[DM.UserKey].nickname);
            Assert.Equal(server.State.Users[DM.UserKey].alias, DM.UserInfo.Alias);
            Assert.Single(server.State.Users[DM.UserKey].sessions);
            Assert.Equal(new[] { "Receiving settings", "Receiving user key", "Create guest user", "Input user nickname" }, steps.Take(4));
            Assert.Contains("Receiving skins", steps);
            Assert.Contains($"Download localization/english: {0f:F1}%", steps);
            Assert.Equal("Initialize purchasing", steps.Last());
            Assert.True(DM.ChestTypes.Count > 0 && DM.DraftTypes.Count > 0 && DM.ShipTypes.Count > 0 && DM.SkinTypes.Count > 0);
            Assert.True(DM.Ships.Count > 0 && DM.Products.Count > 0);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ShipTypesBody")));
            Assert.Equal("Loading...", Text("ScenePreloaderWindow/preloaderView/text"));
        }

        [Fact]
        public void Second_start_uses_the_saved_key_and_the_cached_catalogs()
        {
            GuestStart("Bob_2");
            Assert.True(Run(InMenu));
            string key = DM.UserKey, alias = DM.UserInfo.Alias;
            var inviter = server.State.CreateUser(server.State.NewKey());
            DM.SetInviteCode(inviter.alias);   // kept from an invite link: sent at the next start
            int users = server.State.Users.Count;

            Restart();
            Assert.True(Run(InMenu));
            Assert.Equal(inviter.alias, server.State.Users[key].invite_code_used);
            Assert.Equal("", DM.InviteCode);

            Assert.Equal(key, DM.UserKey);
            Assert.Equal(alias, DM.UserInfo.Alias);
            Assert.Equal(users, server.State.Users.Count);
            Assert.DoesNotContain("Input user nickname", steps);
            Assert.DoesNotContain("Receiving chests", steps);
            Assert.True(DM.ChestTypes.Count > 0 && DM.ShipTypes.Count > 0);
        }

        [Fact]
        public void Start_with_a_signed_in_user_takes_the_social_path_and_finds_the_account_again()
        {
            SignInService.User = new SignInUser("g1", "Anna", "anna@example.com");
            Engine.LoadScene(0);
            Assert.True(NicknameAsked());
            Assert.Equal("Anna", Ui.Find<InputField>("InputNicknameView/inputField").text);
            Click("InputNicknameView/okButton");
            Assert.True(Run(InMenu));
            var user = server.State.Users[DM.UserKey];
            Assert.Equal(("g1", "Anna", "anna@example.com"), (user.social_user_id, user.nickname, user.email));
            Assert.Contains("Receiving create user by social", steps);

            Paths.PersistentDataPath = Path.Combine(Application.persistentDataPath, "other_device");
            Restart();
            Assert.True(Run(InMenu));
            Assert.Equal(user.ukey, DM.UserKey);
            Assert.Contains("Receiving get user by social", steps);
            Assert.DoesNotContain("Input user nickname", steps);
        }

        [Fact]
        public void Server_down_at_start_shows_the_error_with_a_countdown_and_repeat_goes_on()
        {
            server.Stop();
            Engine.LoadScene(0);
            Assert.True(Opened("ErrorWindow", 6000));
            Assert.Equal("error_0", Text("ErrorWindow/messageText"));
            Assert.False(Ui.Click("ErrorWindow/okButton"));

            server.Start(server.Port);
            int frame = Engine.Frame;
            Assert.True(Run(() => Ui.Click("ErrorWindow/okButton"), 400));
            Assert.True(Engine.Frame - frame >= 4f / Engine.DeltaTime);
            Assert.True(NicknameAsked());
        }

        [Fact]
        public void Api_disabled_shows_the_system_message_and_the_start_stops()
        {
            server.Settings.ApiEnabled = false;
            server.Settings.SystemMessage = "Closed for repairs";
            Engine.LoadScene(0);
            Assert.True(Opened("MessageWindow", 6000));
            Assert.Equal("Closed for repairs", Text("MessageWindow/messageText"));
            Click("MessageWindow/okButton");
            Assert.True(Application.IsQuitRequested);
            Run(InMenu, 100);
            Assert.Empty(server.State.IssuedKeys);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void A_newer_app_version_shows_the_update_error_and_the_start_stops()
        {
            server.Settings.AppVersion = "9.9.9";
            Engine.LoadScene(0);
            Assert.True(Opened("ErrorWindow", 6000));
            Click("ErrorWindow/okButton");
            Assert.StartsWith("market://", Application.LastOpenedUrl);
            Run(InMenu, 100);
            Assert.Empty(server.State.IssuedKeys);
        }
    }
}

// Test helper: a fresh program (FreshState) against the game server stand-in started here on a free port (its dice seeded,
// opponents found at once), ObscuredConfig pointed at it; the ways in (a guest's first start, a known player past the
// tutorials) and the waits and taps the scene tests share.
using System;
using System.Reflection;
using GameServerStandIn;
using Lanvedex;
using Lanvedex.Game;
using Lanvedex.Menu;
using Lanvedex.Window;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace LigaPirata.Tests
{
    public abstract class TestWorld : FreshState
    {
        protected readonly GameServer server = new GameServer();
        protected bool allShown;   // HomePage showed all its windows (reset by Home)

        protected TestWorld()
        {
            HomePage.onAllWindowShowed += () => allShown = true;
            server.Start(0);
            server.State.Random = new System.Random(0);
            server.Settings.OpponentPolls = 0;
            ObscuredConfig.Instance.ApiUrl = server.Url + "api";
            ObscuredConfig.Instance.BundleUrl = server.Url + "bundles";
        }

        public override void Dispose()
        {
            server.Stop();
            base.Dispose();
        }

        protected static DataManager DM => Singleton<DataManager>.Instance;
        protected GameServerStandIn.User ServerUser => server.State.Users[DM.UserKey];
        protected static GameProcess Process => Ui.Find<GameProcess>("GameProcess");
        protected static string Text(string path) => Ui.Find<Text>(path)?.text;
        protected static string L(string key, params object[] args) => args.Length == 0 ? Localization.Instance.Get(key) : Localization.Instance.Get(key, args);
        protected static void Click(string path) { Assert.True(Ui.Click(path), path); }
        protected static void ComboBannerShowed(bool showed) { typeof(ComboBannerWindow).GetProperty("IsShowed").SetValue(null, showed); }

        // Runs frames until the condition holds (at most 'frames'), then 'steps' more so what appeared has started.
        protected static bool Until(Func<bool> condition, int frames = 3000, int steps = 2)
        {
            bool held = Engine.RunUntil(condition, frames);
            Engine.Step(steps);
            return held;
        }

        // The window or object is there and its Start has run (its buttons listen).
        protected static bool Opened(string name, int frames = 3000) => Until(() => Ui.Find(name) != null, frames, 1);
        protected static bool Closed(string name) => Engine.RunUntil(() => Ui.Find(name) == null, 3000);
        // The page is shown and the switch is over.
        protected static bool OnPage(string name) => Until(() => Ui.Find("Canvas/" + name) != null && Ui.Find("PagePreloaderWindow") == null);
        protected static bool Scene(string name, int frames = 6000) => Engine.RunUntil(() => Engine.Scene == name, frames);
        protected static bool Playing() => Engine.RunUntil(() => Process != null && Process.IsPlay, 6000);

        // A MenuController method that opens a page (the home page's own buttons call the same methods).
        protected static void CallMenu(string method, params object[] args)
        {
            typeof(MenuController).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.Find<MenuController>("MenuController"), args);
        }

        // The mouse (a finger) at a screen point, pressed or not, for one frame.
        protected static void Mouse(float x, float y, bool pressed)
        {
            Engine.SetMouse(new Vector3(x, y, 0), pressed);
            Engine.Step();
        }

        // A guest's first start: the Start scene loads and asks the nickname, which is typed and sent.
        protected static void GuestStart(string nickname)
        {
            Engine.LoadScene(0);
            Assert.True(Until(() => Text("PreloaderView/statusText") == "Input user nickname"));
            Ui.Type("InputNicknameView/inputField", nickname);
            Click("InputNicknameView/okButton");
        }

        // A player the server knows and the device keeps the key of, past every tutorial, set up as the test needs;
        // the Start scene loads.
        protected GameServerStandIn.User KnownStart(Action<GameServerStandIn.User> setup = null)
        {
            var user = server.State.CreateUser(server.State.NewKey());
            user.tutorial_settings = new GameServerStandIn.TutorialSettings { main_status = (int)E_TutorialStatus.Completed, is_end_help_newbie = true, is_upgade_ship = true, is_chest_with_skin = true };
            setup?.Invoke(user);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("user_key", user.ukey);
            Engine.LoadScene(0);
            return user;
        }

        // The home page showed all its windows.
        protected bool Home(int frames = 6000)
        {
            bool shown = Engine.RunUntil(() => allShown, frames);
            allShown = false;
            Engine.Step();
            return shown;
        }
    }
}

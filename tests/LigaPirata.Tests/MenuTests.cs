// The Menu scene as its file builds it (MenuController, its pages and bars, the windows of the home page) after a
// guest start, against the server stand-in started here: menu sync, free chest, daily quests, rate app and combo banner,
// profile, settings, game event / info pages with Back and Escape; the page turn rules and DataManager's collect methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using Lanvedex;
using Lanvedex.Menu;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using DailyQuest = Lanvedex.DailyQuest;
using ReceivedItem = Lanvedex.ReceivedItem;
using UserResources = Lanvedex.UserResources;
using Lanvedex.UI;
using StandIn.SignIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Channel = Lanvedex.AudioManager.E_AudioChanel;

namespace LigaPirata.Tests
{
    public class MenuTests : TestWorld
    {
        public MenuTests()
        {
            ComboBannerShowed(true);
        }

        private static MenuController Menu => Ui.Find<MenuController>("MenuController");
        private static List<Page> Turn => (List<Page>)typeof(MenuController).GetField("turnPages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu);

        // A start of a player who has done the tutorials, on to home.
        private void FirstStart()
        {
            KnownStart(u => u.nickname = "Bob_4");
            Assert.True(Home());
        }

        // Back into the Menu as the game comes back from a match.
        private void ReEnter()
        {
            allShown = false;
            SceneController.Instance.LoadScene(E_SceneBuildIndex.Menu, true, true);
        }

        private static T Get<T>(Request request) where T : Body
        {
            Assert.True(Engine.RunUntil(() => request.IsDone, 3000));
            Assert.False(request.IsError, request.ResponseMessage);
            return request.GetResponse<T>();
        }

        [Fact]
        public void Menu_sync_closes_a_left_match_gives_season_reward_and_gifts_then_shows_home()
        {
            FirstStart();
            int matchId = Get<MatchNewBody>(NetworkController.Instance.NewMatch()).data.match_id;
            Get<MatchOpponentBody>(NetworkController.Instance.GetMatchOpponent(matchId));
            server.State.EndSeason();
            ServerUser.gifts.Add(new GameServerStandIn.Gift { from_type = GiftFromType.InviteFriend, items = { new Item { type = ReceivedItemType.Gold, count = 7 } } });
            int silver = DM.Silver, gold = DM.Gold;

            ReEnter();
            Assert.True(Opened("MessageWindow"));
            Assert.Equal(L("window_finish_match_message"), Text("MessageWindow/messageText"));
            Click("MessageWindow/okButton");
            Assert.True(Opened("RewardWindow"));
            Assert.Equal((L("window_reward_season_title"), "100"), (Text("RewardWindow/titleText"), Text("receivedItemView/countText")));
            Click("RewardWindow/okButton");
            Assert.True(Opened("RewardWindow"));
            Assert.Equal((L("window_reward_gift_type_1"), "7"), (Text("RewardWindow/titleText"), Text("receivedItemView/countText")));
            Click("RewardWindow/okButton");
            Assert.True(Home());

            Assert.Equal(MatchStatus.Disconnection, ServerUser.matches.Single().status);
            Assert.Equal((silver + 100, gold + 7), (DM.Silver, DM.Gold));
            Assert.Equal(DM.Silver, ServerUser.resources.silver);
            Assert.Equal((silver + 100).ToString(), Text("TopBarView/silverText"));
            Assert.Equal("Bob_4", Text("HomePage/NicknameText"));
            Assert.Equal(ShipTypeResources.GetName(DM.CurrShip.Key, 1, DM.CurrShip.CurrSkin.TypeId), Text("HomePage/ShipNameText"));
            Assert.Equal(L("rank_main", DM.Season.Rank.RankNumber), Text("RankView/titleText"));
            Assert.True(DM.FreeChestInfo != null && DM.DailyQuests.Count > 0 && DM.GameEvent != null && DM.GameEventRewardInfos.Count > 0);
            Assert.Null(DM.SeasonReward);
        }

        [Fact]
        public void Free_chest_is_collected_when_available_then_counts_down_and_leads_to_the_chests()
        {
            FirstStart();
            int chests = DM.GetCountChests();
            Assert.Equal(L("home_collect_free_chest"), Text("FreeChestView/timerText"));
            Click("FreeChestView/button");
            Assert.True(Opened("RewardWindow"));
            Assert.Equal(L("window_reward_free_chest_title"), Text("RewardWindow/titleText"));
            Assert.Equal(chests + 1, DM.GetCountChests());
            Assert.Equal(chests + 1, ServerUser.chests.Values.Sum());
            Click("RewardWindow/okButton");
            Assert.True(OnPage("GallaryChestsPage"));

            Ui.Key("Escape");
            Assert.True(OnPage("HomePage"));
            Assert.True(DM.FreeChestInfo.LeftTime > TimeSpan.Zero);
            Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("FreeChestView/timerText"));
            Click("FreeChestView/button");
            Assert.True(OnPage("GallaryChestsPage"));
            Assert.Equal(chests + 1, DM.GetCountChests());
        }

        [Fact]
        public void Daily_quests_show_progress_change_once_a_day_toast_on_entry_and_reward_on_home()
        {
            FirstStart();
            Click("HomePage/DailyQuestButton");
            Assert.True(Opened("DailyQuestsWindow"));
            Assert.Equal(DM.DailyQuests.Count, Ui.FindAll("DailyQuestItemView").Count);
            var first = DM.DailyQuests.Values.Last();
            Assert.Equal($"0/{first.TaskValue}", Text("DailyQuestItemView/valueText"));
            var before = DM.DailyQuests.Values.Select(q => q.Id).ToList();
            Click("DailyQuestItemView/changeButton");
            Assert.True(Until(() => !DM.ChangeAvailableDailyQuest));
            Assert.NotEqual(before, DM.DailyQuests.Values.Select(q => q.Id).ToList());
            Assert.False(ServerUser.dailyQuestChangeAvailable);
            Assert.False(Ui.Click("DailyQuestItemView/changeButton"));
            Click("DailyQuestsWindow/closeButton");

            // A match moved a quest to its end (as GameController leaves it): a toast on entry, the reward on home.
            var quest = DM.DailyQuests.Values.First();
            quest.AddCurrentValue(quest.TaskValue);
            quest.Sync();
            DM.SetDailyQuestRewards(new[] { quest });
            ReEnter();
            Assert.True(Opened("DailyQuestWindow"));
            Assert.Equal((L("daily_quest_type2_" + (int)quest.Type), $"{quest.TaskValue}/{quest.TaskValue}"), (Text("DailyQuestWindow/taskText"), Text("DailyQuestWindow/valueText")));
            Assert.True(Opened("RewardWindow"));
            Assert.Equal((L("window_reward_daily_quest_title"), quest.ReceivedItem.Count.ToString()), (Text("RewardWindow/titleText"), Text("receivedItemView/countText")));
            Assert.Null(DM.DailyQuestRewards);
            Click("RewardWindow/okButton");
            Assert.True(Home());
        }

        [Fact]
        public void Menu_entry_in_russian_under_a_russian_culture_keeps_the_server_dates()
        {
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            try
            {
                PlayerPrefs.SetInt("language", (int)SystemLanguage.Russian);
                FirstStart();
                Assert.Equal("Ранг 25", Text("RankView/titleText"));
                Assert.Equal(server.State.EventStart.AddDays(server.State.Catalog.game_event.days), DM.GameEvent.EndDate);
                Assert.Equal(server.State.SeasonEnd, DM.Season.EndDate);
                Assert.Equal("2д 5ч", new TimeSpan(2, 5, 0, 0).ToLeftDateTimeFormat());
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = cultures;
            }
        }

        [Fact]
        public void Rate_app_after_ten_wins_opens_the_store_or_thanks_or_is_skipped_and_combo_banner_shows_once()
        {
            FirstStart();
            ComboBannerShowed(false);
            for (int won = 0; won < 10; won++)
                StatisticsManager.Instance.AddMatchResult(E_PlayerStatus.Won);
            ReEnter();
            Assert.True(Opened("RateAppWindow"));
            Assert.False(Ui.Click("RateAppWindow/rateButton"));
            Click("RateAppWindow/Star5");
            Click("RateAppWindow/rateButton");
            Assert.True(Engine.RunUntil(() => Application.LastOpenedUrl != null, 100));
            Assert.Equal("market://details?id=com.example.game#details-reviews", Application.LastOpenedUrl);
            Assert.Equal(E_RateAppStatus.Rated, DM.RateAppStatus);
            Assert.True(Opened("ComboBannerWindow"));
            Assert.Equal(L("season_banner_time", DM.Season.EndDate.Subtract(TimeManager.Instance.NetworkDateTime).ToLeftDateTimeFormat()), Text("SeasonBanner/timeText"));
            Click("GameEventBanner/button");
            Assert.True(OnPage("GameEventPage"));

            DM.RateAppStatus = E_RateAppStatus.NotRated;
            ReEnter();
            Assert.True(Opened("RateAppWindow"));
            Click("RateAppWindow/Star2");
            Click("RateAppWindow/rateButton");
            Assert.True(Opened("MessageWindow"));
            Assert.Equal(L("window_thank_rate_app_title"), Text("MessageWindow/titleText"));
            Click("MessageWindow/okButton");
            Assert.True(Home());

            DM.RateAppStatus = E_RateAppStatus.NotRated;
            ReEnter();
            Assert.True(Opened("RateAppWindow"));
            Click("RateAppWindow/closeButton");
            Assert.True(Home());
            Assert.Equal(E_RateAppStatus.Skipped, DM.RateAppStatus);
            Assert.Null(Ui.Find("ComboBannerWindow"));
        }

        [Fact]
        public void Profile_changes_the_nickname_invites_a_friend_and_switches_to_the_linked_account()
        {
            FirstStart();
            var other = server.State.CreateUser(server.State.NewKey());
            (other.nickname, other.social_type, other.social_user_id) = ("Anna", (int)E_SocialType.GooglePlay, "g1");
            Click("HomePage/ProfileButton");
            Assert.True(Opened("ProfileWindow"));
            Click("ProfileWindow/nicknameButton");
            Assert.True(Opened("InputWindow"));
            Assert.False(Ui.Click("InputWindow/okButton"));
            Ui.Type("InputWindow/inputField", "B!");
            Assert.False(Ui.Click("InputWindow/okButton"));
            Ui.Type("InputWindow/inputField", "Bob_new");
            Click("InputWindow/okButton");
            Assert.True(Opened("MessageWindow"));
            Assert.Equal(("Bob_new", "Bob_new"), (ServerUser.nickname, Text("HomePage/NicknameText")));
            Click("MessageWindow/okButton");

            string link = null;
            StandIn.DynamicLinks.DynamicLinks.GetShortLink("https://ligapiratov.example/invite?code=" + DM.UserInfo.Alias, v => link = v);
            Click("ProfileWindow/inviteFriendButton");
            Assert.True(Engine.RunUntil(() => NativeShare.LastShared?.Text == link, 3000));
            Assert.Equal(L("share_invite_friend_subject"), NativeShare.LastShared.Value.Subject);

            SignInService.User = new SignInUser("g1", "Anna", "anna@example.com");
            Engine.Step(150);
            Click("ProfileWindow/socialButton");
            Assert.True(Opened("MessageWindow"));
            Assert.Equal(L("window_confirm_login"), Text("MessageWindow/messageText"));
            Assert.Equal(0, ServerUser.social_type);
            Click("MessageWindow/okButton");
            Assert.True(Home());
            Assert.Equal((other.ukey, "Anna"), (DM.UserKey, Text("HomePage/NicknameText")));
        }

        [Fact]
        public void Pause_ends_the_analytics_session_a_resume_after_five_minutes_starts_one_and_an_ended_season_reboots()
        {
            FirstStart();
            Assert.True(Until(() => ServerUser.sessions.Count == 1));
            Engine.ApplicationPause(true);
            Assert.True(Until(() => ServerUser.sessions.Count == 0));
            Engine.ApplicationPause(false);
            Assert.False(Until(() => ServerUser.sessions.Count > 0, 300));

            Engine.ApplicationPause(true);
            Engine.Step((int)(301 / Engine.DeltaTime));
            Engine.ApplicationPause(false);
            Assert.True(Until(() => ServerUser.sessions.Count == 1));
            Assert.NotNull(Ui.Find("Canvas/HomePage"));

            // The season ended while away: the return from pause starts the game again.
            DM.SetSeason(new Lanvedex.Season(DM.Season.Id, DM.Season.Rank, TimeManager.Instance.NetworkDateTime.AddSeconds(-1)));
            Engine.ApplicationPause(true);
            Engine.ApplicationPause(false);
            Assert.True(Scene("Start"));
        }

        [Fact]
        public void Settings_toggles_mute_the_channels_and_persist_links_open_and_the_version_shows()
        {
            FirstStart();
            Assert.True(AudioManager.Instance.IsPlayMusic());
            Click("HomePage/SettingsButton");
            Assert.True(Opened("SettingsWindow"));
            Assert.Equal(L("settings_version", Application.version, DM.BundleVersion, DM.UserInfo.Alias), Text("SettingsWindow/versionText"));
            foreach (var toggle in new[] { "music", "sound", "voice", "notification" })
                Assert.True(Ui.Toggle($"SettingsWindow/{toggle}Toggle"));
            Assert.True(AudioManager.Instance.GetMute(Channel.Music) && AudioManager.Instance.GetMute(Channel.Sound) && AudioManager.Instance.GetMute(Channel.Voice));
            Assert.True(AppSettings.MusicMute && AppSettings.SoundMute && AppSettings.VoiceMute && !AppSettings.Notification);
            var urls = new List<string>();
            foreach (var button in new[] { "helpButton", "link1Button", "link2Button", "link3Button" })
            {
                Click("SettingsWindow/" + button);
                urls.Add(Application.LastOpenedUrl);
            }
            Assert.Equal(new[] { "https://studio.example/ru/game_help", "vk://vk.com/examplecommunity", "https://studio.example", "https://partner.example" }, urls);

            Relaunch();
            Assert.True(Home());
            Assert.True(AudioManager.Instance.GetMute(Channel.Music) && AudioManager.Instance.GetMute(Channel.Voice));
            Click("HomePage/SettingsButton");
            Assert.True(Opened("SettingsWindow"));
            Assert.False(Ui.Find<Toggle>("SettingsWindow/musicToggle").isOn || Ui.Find<Toggle>("SettingsWindow/notificationToggle").isOn);
            Ui.Toggle("SettingsWindow/musicToggle");
            Assert.False(AudioManager.Instance.GetMute(Channel.Music));
        }

        [Fact]
        public void Top_bar_banner_opens_the_event_page_info_page_without_event_back_and_escape_return_escape_on_home_asks_to_quit()
        {
            FirstStart();
            Click("BannerTopBarView/button");
            Assert.True(OnPage("GameEventPage"));
            Assert.Equal(L("game_event_desc_" + DM.GameEvent.Id), Text("GameEventPage/descriptionText"));
            Assert.Equal("0", Text("GameEventPage/pointsText"));
            Assert.Equal(DM.GameEventRewardInfos.Count, Ui.FindAll("gameEventRewardInfoViewPrefab").Count);
            Click("GameEventPage/backButton");
            Assert.True(OnPage("HomePage"));
            Click("BannerTopBarView/button");
            Assert.True(OnPage("GameEventPage"));
            Ui.Key("Escape");
            Assert.True(OnPage("HomePage"));

            Ui.Key("Escape");
            Assert.True(Opened("MessageWindow"));
            Assert.Equal(L("window_confirm_quit"), Text("MessageWindow/messageText"));
            Ui.Key("Escape");
            Assert.True(Engine.RunUntil(() => Ui.Find("MessageWindow") == null, 100));
            Ui.Key("Escape");
            Assert.True(Opened("MessageWindow"));
            Click("MessageWindow/okButton");
            Assert.True(Application.IsQuitRequested);

            server.Settings.EventEnabled = false;
            Click("MessageWindow/cancelButton");
            ReEnter();
            Assert.True(Home());
            Assert.Null(DM.GameEvent);
            Assert.Null(Ui.Find("BannerTopBarView/button"));
            Click("InfoTopBarView/button");
            Assert.True(OnPage("InfoPage"));
            Ui.Key("Escape");
            Assert.True(OnPage("HomePage"));
        }

        [Fact]
        public void Pages_turn_forward_one_at_a_time_and_back_along_the_way_they_came()
        {
            FirstStart();
            Assert.NotNull(Ui.Find("Canvas/HomeBg"));
            CallMenu("ShowGameEventPage");
            CallMenu("ShowInfoPage");
            Assert.True(OnPage("GameEventPage"));
            Assert.Equal(new[] { "HomePage", "GameEventPage" }, Turn.Select(p => p.name));
            Assert.True(Ui.Find("Canvas/HomeBg") == null && Ui.Find("Canvas/OtherBg") != null && Ui.Find("Canvas/TopBarView") != null);
            CallMenu("ShowInfoPage");
            Assert.True(OnPage("InfoPage"));
            Assert.Equal(new[] { "HomePage", "GameEventPage", "InfoPage" }, Turn.Select(p => p.name));
            Assert.Null(Ui.Find("Canvas/GameEventPage"));
            Click("InfoPage/backButton");
            Assert.True(OnPage("GameEventPage"));
            Ui.Key("Escape");
            Assert.True(OnPage("HomePage"));
            Assert.Equal(new[] { "HomePage" }, Turn.Select(p => p.name));
            Assert.NotNull(Ui.Find("Canvas/HomeBg"));
        }

        [Fact]
        public void DataManager_collect_methods_apply_the_items_once_and_clear_them()
        {
            var data = new DataManager();
            data.SetUserResources(new UserResources(10, 5, 0, 0, 0, 0, 0, 0, 0));
            bool collected = false;
            Action onCollected = () => collected = true;
            DataManager.onFreeChestCollected += onCollected;
            try
            {
                data.SetGifts(new[] { new Lanvedex.Gift(E_GiftFromType.System, new[] { new ReceivedItem(E_ReceivedItemType.Silver, 0, 20), new ReceivedItem(E_ReceivedItemType.Gold, 0, 3) }) });
                data.CollectGifts();
                data.SetSeasonReward(new SeasonReward(null, new[] { new ReceivedItem(E_ReceivedItemType.Gold, 0, 2) }));
                data.CollectSeasonReward();
                data.SetFreeChestInfo(new FreeChestInfo(DateTime.UtcNow, new ReceivedItem(E_ReceivedItemType.Wood, 0, 4)));
                data.CollectFreeChest();
                data.SetDailyQuestRewards(new[] { new DailyQuest(1, E_DailyQuestType.DEAL_DAMAGE, 1, 5, 5, new ReceivedItem(E_ReceivedItemType.Silver, 0, 6)) });
                data.CollectDailyQuestRewards();
            }
            finally
            {
                DataManager.onFreeChestCollected -= onCollected;
            }
            Assert.Equal((36, 10, 4), (data.Silver, data.Gold, data.Wood));
            Assert.True(collected);
            Assert.True(data.Gifts == null && data.SeasonReward == null && data.DailyQuestRewards == null);
        }
    }
}

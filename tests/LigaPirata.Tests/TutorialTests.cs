// The tutorials through TutorialController (on the Start scene's persistent Managers) and the TutorialProcess
// prefab, against the server stand-in started here; the rules of TutorialSettings.
using System.Linq;
using GameServerStandIn;
using Lanvedex;
using Lanvedex.Game;
using Lanvedex.Tutorial;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace LigaPirata.Tests
{
    public class TutorialTests : TestWorld
    {
        private GameServerStandIn.TutorialSettings ServerSettings => ServerUser.tutorial_settings;

        // A guest's first start up to the Menu.
        private static void FirstStart()
        {
            GuestStart("Tom_8");
            Assert.True(Until(() => Engine.Scene == "Menu", 6000));
        }

        // A start of a player the server knows with these tutorial settings, on to the Menu.
        private GameServerStandIn.User KnownStart(bool isUpgadeShip, bool isChestWithSkin, int chests = 1)
        {
            var user = KnownStart(u =>
            {
                u.nickname = "Tom_8";
                (u.tutorial_settings.main_status, u.tutorial_settings.is_upgade_ship, u.tutorial_settings.is_chest_with_skin) = ((int)E_TutorialStatus.Skipped, isUpgadeShip, isChestWithSkin);
                u.chests[1] = chests;
            });
            Assert.True(Until(() => Ui.Find("ComboBannerWindow/closeButton") != null, 6000));
            Click("ComboBannerWindow/closeButton");
            return user;
        }

        // The captain says the step's line (a blank voice clip: it ends after the show) and goes.
        private static void Speaks(E_StepType step)
        {
            Assert.True(Until(() => Text("Character/MessageText") == L("tutorial_step_" + (int)step)), step.ToString());
            Assert.True(Until(() => Ui.Find("Character") == null));
        }

        // The step's cloud shows its hint; the player taps the blackout to go on.
        private static void Taps(E_StepType step)
        {
            Assert.True(Until(() => Text("Cloud/Text") == L("tutorial_step_clode_" + (int)step)), step.ToString());
            Click("BlockoutButton");
        }

        // The step's cloud shows its hint while the captain's voice plays (the step goes on when the voice ends).
        private static void Shows(E_StepType step)
        {
            Assert.True(Until(() => Text("Cloud/Text") == L("tutorial_step_clode_" + (int)step)), step.ToString());
        }

        // Without the player's action the step does not go on (the round time stands still).
        private static void Waits()
        {
            Assert.False(Until(() => Ui.Find("Character") != null, 150));
            Assert.True(Ui.Find<GameProcess>("GameProcess").IsTimePause);
        }

        [Fact]
        public void Main_tutorial_leads_the_tutorial_match_step_by_step_to_the_win_then_Completed_and_newbie_help()
        {
            FirstStart();
            Speaks(E_StepType.WaitShowHomePage_ClickBattleOrSkipButton);
            Assert.True(Until(() => Ui.Find("MessageWindow/okButton") != null));
            Click("MessageWindow/okButton");
            Assert.True(Until(() => Ui.Find("TutorialProcess/Pointer") != null));
            Click("HomePage/AttackButton");
            Assert.Equal(E_MatchType.Tutorial, DM.Match.MatchType);

            Speaks(E_StepType.WaitStartRound_Collect3BladeChips);
            Waits();
            Assert.Null(Ui.Find("Cell 0-0"));
            Drag("Cell 5-4", "Cell 6-4");
            Speaks(E_StepType.WaitStopAllChips_ShowAttackCounter);
            Taps(E_StepType.WaitStopAllChips_ShowAttackCounter);
            Speaks(E_StepType.Collect4CannonChips);
            Drag("Cell 4-3", "Cell 4-4");
            Speaks(E_StepType.WaitStopAllChips_Collect3ShielChips);
            Drag("Cell 3-3", "Cell 4-3");
            Speaks(E_StepType.WaitStopAllChips_ShowLakyChip);
            Taps(E_StepType.WaitStopAllChips_ShowLakyChip);
            Speaks(E_StepType.WaitEndRound);
            Shows(E_StepType.SpeakAndShowAttack);
            Shows(E_StepType.SpeakAndShowDefense);
            Speaks(E_StepType.SpeakBattleInfo);
            Speaks(E_StepType.WaitEndBattle);
            Speaks(E_StepType.WaitStartRound_UseCleanBoost);
            Waits();
            Click("GameInterface/cleanBoostButton");
            Speaks(E_StepType.UseCatchBoost);
            Click("GameInterface/catchBoostButton");
            Speaks(E_StepType.SpeakOtherBoosts_ShowHintBoost);
            Taps(E_StepType.SpeakOtherBoosts_ShowHintBoost);
            Taps(E_StepType.ShowShuffleBoost);
            // The rounds play on (the bot still floats: the captain urges on) until the win.
            while (Until(() => Text("Character/MessageText") is string t && (t == L("tutorial_step_16") || t == L("tutorial_step_17")), 6000)
                && Text("Character/MessageText") == L("tutorial_step_16"))
                Speaks(E_StepType.NotWinCondition);
            Speaks(E_StepType.WinCondition);
            Assert.NotNull(Ui.Find("WinWindow"));
            Assert.True(Until(() => Ui.Click("WinWindow/Buttons/menuButton")));
            Speaks(E_StepType.WaitEndMainTuorial_SpeakHelpNewbie);
            Assert.NotNull(Ui.Find("Canvas/HomePage"));
            Assert.True(Until(() => ServerSettings.main_status == (int)E_TutorialStatus.Completed));
            Assert.True(InputHandler.Enabled);
        }

        [Fact]
        public void After_two_lost_matches_the_upgrade_ship_tutorial_points_at_gallery_info_and_upgrade()
        {
            StatisticsManager.Instance.AddMatchResult(E_PlayerStatus.Lost);
            StatisticsManager.Instance.AddMatchResult(E_PlayerStatus.Lost);
            var user = KnownStart(false, true);
            Speaks(E_StepType.WaitLossMatch_ClickGallaryShips);
            Assert.True(Until(() => Ui.Find("TutorialProcess/Pointer") != null));
            Click("HomePage/GallaryShipsButton");
            Assert.True(Until(() => Ui.Find("GallaryShipsPage/ScrollView") != null && Ui.Find("PagePreloaderWindow") == null));
            Assert.False(Ui.Find<ScrollRect>("GallaryShipsPage/ScrollView").enabled);
            Click("ShipItemView/infoButton#1");
            Assert.True(Until(() => Ui.Find("ShipInfoPage/UpgradeShipButton") != null && Ui.Find("PagePreloaderWindow") == null));
            Assert.False(user.tutorial_settings.is_upgade_ship);
            Click("ShipInfoPage/UpgradeShipButton");
            Assert.True(Until(() => user.tutorial_settings.is_upgade_ship));
            Assert.Equal(E_TutorialStatus.Skipped, (E_TutorialStatus)user.tutorial_settings.main_status);
            Assert.True(InputHandler.Enabled);
            Assert.Null(Ui.Find("TutorialProcess/Pointer"));
        }

        // Drags the first chest onto the open area, as the player does; returns whether the captain then speaks.
        private static bool OpenChestAndListen()
        {
            foreach (var (y, pressed) in new[] { (-450, true), (250, true), (250, false) })
                Mouse(0, y, pressed);
            Assert.True(Until(() => Ui.Find("OpenChestWindow/skipButton") != null));
            bool speaks = Until(() => Text("Character/MessageText") == L("tutorial_step_24"), 300);
            Assert.True(Until(() => Ui.Find("Character") == null));
            Click("OpenChestWindow/skipButton");
            Assert.True(Until(() => Ui.Find("OpenChestWindow/closeButton") != null));
            Click("OpenChestWindow/closeButton");
            Assert.True(Until(() => Ui.Find("OpenChestWindow") == null));
            return speaks;
        }

        [Fact]
        public void Opening_a_chest_whose_first_item_is_a_skin_gives_the_skin_speech_once()
        {
            var drops = server.State.Catalog.ChestType(1).drops;
            var skins = drops.Where(d => d.type == ReceivedItemType.Skin).ToList();
            drops.RemoveAll(skins.Contains);
            var user = KnownStart(true, false, 3);
            CallMenu("ShowGallaryChestsPage");
            Assert.True(Until(() => Ui.Find("ChestItemView") != null && Ui.Find("PagePreloaderWindow") == null));

            Assert.False(OpenChestAndListen());
            Assert.False(user.tutorial_settings.is_chest_with_skin);
            skins.ForEach(d => d.weight = 1000);
            drops.InsertRange(0, skins);
            Assert.True(OpenChestAndListen());
            Assert.True(Until(() => user.tutorial_settings.is_chest_with_skin));
            Assert.False(OpenChestAndListen());
            Assert.True(InputHandler.Enabled);
        }

        [Fact]
        public void Skip_at_the_question_is_Skipped_on_the_server_then_the_newbie_help_speaks_and_no_tutorial_match()
        {
            FirstStart();
            Speaks(E_StepType.WaitShowHomePage_ClickBattleOrSkipButton);
            Assert.False(InputHandler.Enabled);
            Assert.True(Until(() => Text("MessageWindow/messageText") == L("window_confirm_tutorial_skip")));
            Click("MessageWindow/cancelButton");
            Speaks(E_StepType.WaitEndMainTuorial_SpeakHelpNewbie);
            Assert.True(Until(() => ServerSettings.main_status == (int)E_TutorialStatus.Skipped));
            Assert.Equal(E_TutorialStatus.Skipped, DM.UserInfo.TutorialSettings.MainStatus);
            Assert.True(InputHandler.Enabled);
            Assert.NotNull(DM.FreeChestInfo);

            Click("HomePage/AttackButton");
            Assert.True(Until(() => Ui.Find("Canvas/SearchOpponentPage") != null));
            Assert.NotEqual(E_MatchType.Tutorial, DM.Match?.MatchType);
        }
        [Theory]
        [InlineData(E_TutorialStatus.Skipped, true, true, true, true)]
        [InlineData(E_TutorialStatus.In_Game_Help_Free, true, true, true, false)]
        [InlineData(E_TutorialStatus.Completed, false, true, true, false)]
        [InlineData(E_TutorialStatus.Completed, true, false, true, false)]
        [InlineData(E_TutorialStatus.Completed, true, true, false, false)]
        public void All_completed_needs_every_part_done_and_the_main_status_not_in_game_help(E_TutorialStatus main, bool help, bool upgrade, bool chest, bool all)
        {
            var settings = new Lanvedex.TutorialSettings(main, help, upgrade, chest);
            Assert.Equal(all, settings.IsAllCompleted);
            var sent = settings.ToTutorialSettings().ToTutorialSettings();
            Assert.Equal((main, help, upgrade, chest), (sent.MainStatus, sent.IsEndHelpNewbie, sent.IsUpgadeShip, sent.IsChestWithSkin));
        }

        [Fact]
        public void A_player_with_every_tutorial_done_gets_no_tutorial_process()
        {
            KnownStart(true, true);
            Assert.False(Ui.Find<TutorialController>("Managers").enabled);
            Assert.Null(Ui.Find("TutorialProcess"));
            Assert.True(InputHandler.Enabled);
        }
    }
}

// A PvP match against the server stand-in's bot (started here): Attack and the search on the Menu, then the Game
// scene as its file builds it: rounds on the board (input through the stand-in), battles, the match end, back to the Menu.
using System;
using System.Linq;
using GameServerStandIn;
using Lanvedex;
using Lanvedex.Game;
using UnityEngine.StandIn;
using Xunit;

namespace LigaPirata.Tests
{
    public class GameTests : TestWorld
    {
        private int matchId, silver;

        public GameTests()
        {
            server.State.Random = new System.Random(6);
            server.Settings.BotRoundSeconds = 0;
            server.Settings.EventEnabled = false;
        }

        private static Grid Board => Ui.Find<Grid>("GameProcess/grid");
        private MatchState ServerMatch => ServerUser.Match(matchId);

        // A guest start into the Menu (the user has done the tutorial: it would play a training match of its own).
        private void Enter()
        {
            GuestStart("Bob_6");
            Assert.True(Engine.RunUntil(() => server.State.Users.Count == 1, 3000));
            server.State.Users.Values.Single().tutorial_settings = new GameServerStandIn.TutorialSettings { main_status = (int)E_TutorialStatus.Completed, is_end_help_newbie = true, is_upgade_ship = true, is_chest_with_skin = true };
            Assert.True(Until(() => Ui.Find("HomePage/AttackButton") != null && Ui.Find("ScenePreloaderWindow") == null, 6000));
            if (Ui.Find("ComboBannerWindow") != null)
                Click("ComboBannerWindow/closeButton");   // the promo banner shows once a run
            Engine.Step(15);
            silver = DM.Silver;
        }

        // Attack on the home page: the search finds the bot, the Game scene loads and the first round begins.
        private void StartMatch(int seed)
        {
            Enter();
            UnityEngine.Random.InitState(seed);
            Click("HomePage/AttackButton");
            Assert.True(Engine.RunUntil(() => Process != null && Process.IsPlay, 3000));
            matchId = DM.Match.Id;
        }

        // A neighbour swap of two plain chips that lines up three (or, makesLine false, that lines up nothing).
        private static (Pos2, Pos2) FindSwap(bool makesLine)
        {
            var t = new E_ChipType[8, 8];
            for (int c = 0; c < 8; c++)
                for (int r = 0; r < 8; r++)
                    t[c, r] = Board.GetChip(c, r)?.ChipType ?? E_ChipType.None;
            for (int c = 0; c < 8; c++)
                for (int r = 0; r < 8; r++)
                    foreach (var (c2, r2) in new[] { (c + 1, r), (c, r + 1) })
                    {
                        if (c2 > 7 || r2 > 7 || t[c, r] >= E_ChipType.Parrot || t[c2, r2] >= E_ChipType.Parrot || t[c, r] == t[c2, r2])
                            continue;
                        (t[c, r], t[c2, r2]) = (t[c2, r2], t[c, r]);
                        bool line = HasLine(t);
                        (t[c, r], t[c2, r2]) = (t[c2, r2], t[c, r]);
                        if (line == makesLine)
                            return (new Pos2(c, r), new Pos2(c2, r2));
                    }
            throw new InvalidOperationException("no such swap");
        }

        private static bool HasLine(E_ChipType[,] t)
        {
            for (int c = 0; c < 8; c++)
                for (int r = 0; r < 8; r++)
                    if ((c < 6 && t[c + 1, r] == t[c, r] && t[c + 2, r] == t[c, r]) || (r < 6 && t[c, r + 1] == t[c, r] && t[c, r + 2] == t[c, r]))
                        return true;
            return false;
        }

        private static string Cell(Pos2 pos) => $"Cell {pos.x}-{pos.y}";

        // Press one chip, move onto the other while pressed, release; then wait until the board is still.
        private static void Swap(Pos2 from, Pos2 to)
        {
            Drag(Cell(from), Cell(to));
            Engine.Step();
            Engine.RunUntil(() => Process.IsAllChipsStopped || !Process.IsPlay, 600);
        }

        private static void PlayRound(bool swaps)
        {
            while (swaps && Process.IsPlay)
            {
                var (from, to) = FindSwap(true);
                Swap(from, to);
            }
            Assert.True(Engine.RunUntil(() => !Process.IsPlay, 3000));
        }

        [Fact]
        public void Attack_searches_and_cancel_during_the_search_goes_back_home()
        {
            Enter();
            server.Settings.OpponentPolls = 100;
            Click("HomePage/AttackButton");
            Assert.True(Opened("SearchOpponentPage/cancelButton"));
            Click("SearchOpponentPage/cancelButton");
            Assert.True(Engine.RunUntil(() => Ui.Find("SearchOpponentPage") == null && Ui.Find("HomePage/AttackButton") != null, 3000));
            var match = ServerUser.matches.Single();
            Assert.Equal((true, false), (match.cancelled, match.found));
            Assert.Null(DM.Match);
        }

        [Fact]
        public void A_round_swaps_chips_scores_collects_a_buff_spends_boosts_and_ends_when_the_time_is_up()
        {
            StartMatch(16);   // this seed deals an octopus buff chip on the first board
            Round round = Process.Round;
            Assert.Equal(1, (int)round.Number);
            Assert.Equal("1", Text("GameInterface/roundText"));
            Assert.Equal(ServerMatch.bot.nickname, Text("OpponentView/nicknameText"));
            Engine.Step(31);
            Assert.True(int.Parse(Text("GameInterface/timerText")) < 30);

            var (a, b) = FindSwap(false);
            Chip chipA = Board.GetChip(a), chipB = Board.GetChip(b);
            Swap(a, b);
            Assert.Same(chipA, Board.GetChip(a));
            Assert.Same(chipB, Board.GetChip(b));
            Assert.Equal((0, 0), ((int)round.Attack, (int)round.Defense));

            (a, b) = FindSwap(true);
            Swap(a, b);
            Assert.True((int)round.Attack + (int)round.Defense >= 3);
            Assert.Equal(((int)round.Attack).ToString(), Text("PlayerView/attackText"));
            Assert.Equal(((int)round.Defense).ToString(), Text("PlayerView/defenseText"));

            var buff = Enumerable.Range(0, 64).Select(i => new Pos2(i % 8, i / 8)).First(p => Board.GetChip(p).ChipType == E_ChipType.OctopusBuff);
            Ui.Press(Cell(buff));
            Engine.Step();
            Ui.Release(Cell(buff));
            Engine.Step();
            Assert.True(round.IsBuffCollected(E_ChipType.OctopusBuff));

            Engine.RunUntil(() => Process.IsAllChipsStopped, 600);
            Chip first = Board.GetChip(0, 0);
            Click("shuffleBoostButton");
            Click("hintBoostButton");
            Engine.Step();
            Assert.False(Ui.Click("shuffleBoostButton"));
            Assert.Equal((2, 2, 3), (DM.ShuffleBoost, DM.HintBoost, DM.CatchBoost));
            Assert.Equal("2", Text("GameInterface/shuffleBoostText"));
            Assert.True(Engine.RunUntil(() => Process.IsAllChipsStopped && Board.GetChip(0, 0) != first, 3000));
            Assert.True(Board.IsAvailableStep());

            PlayRound(false);
            Assert.True(Engine.RunUntil(() => Text("WaitOpponentFlyPanel/Text") == "Waiting for the opponent...", 3000));
            Assert.True(Engine.RunUntil(() => ServerMatch.rounds.ContainsKey(1), 3000));
            var sent = ServerMatch.rounds[1];
            Assert.Equal(((int)round.Attack, (int)round.Defense, 1, 1), (sent.attack, sent.defense, sent.shuffleUsed, sent.hintUsed));
            Assert.True(sent.octopus);
            Assert.Equal(2, ServerUser.resources.boost_shuffle);
        }

        // Plays rounds (swapping whenever a line can be made, or not at all) until the window of the match end shows.
        private static void PlayMatch(bool swaps, string window)
        {
            Assert.True(Engine.RunUntil(() =>
            {
                if (Process != null && Process.IsPlay)
                    PlayRound(swaps);
                return Ui.Find(window) != null;
            }, 20000));
        }

        [Fact]
        public void The_round_result_waits_for_the_bot_shows_the_battle_with_its_numbers_and_sets_the_next_round()
        {
            server.State.Random = new System.Random(3);   // the bot collects an octopus in round 1
            StartMatch(1);
            PlayRound(false);
            Assert.True(Engine.RunUntil(() => Text("FightFlyPanel/Text") == "Fight!", 3000));
            Match match = DM.Match;
            PlayerRoundResult player = match.PlayerRoundResult, opponent = match.OpponentRoundResult;
            Assert.Equal(E_MatchStatus.Started, match.MatchStatus);
            Assert.Equal((ServerMatch.userHp, ServerMatch.botHp), (player.HpLeft, opponent.HpLeft));
            Assert.True(player.HpLeft < player.Hp);
            Assert.True(Engine.RunUntil(() => Text("PlayerView/BattleTextFly") == "Ship bonus!", 3000));

            Assert.True(Engine.RunUntil(() => Process.IsPlay, 3000));
            Assert.Equal(player.HpLeft.ToString(), Text("PlayerHpBar/text"));
            Assert.Equal(opponent.HpLeft.ToString(), Text("OpponentHpBar/text"));
            Round round = Process.Round;
            Assert.Equal(2, (int)round.Number);
            Assert.Equal("2", Text("GameInterface/roundText"));
            Assert.Equal((true, false), (opponent.IsOctopusBuff, opponent.IsParrotBuff));
            Assert.Equal((true, false), (round.IsDebuffContains(E_ChipType.OctopusBuff), round.IsDebuffContains(E_ChipType.ParrotBuff)));
            Assert.False(Ui.Click("catchBoostButton"));
            Click("cleanBoostButton");
            Assert.False(round.IsDebuffContains(E_ChipType.OctopusBuff));
            Assert.Equal((2, 3), (DM.CleanBoost, DM.CatchBoost));
        }

        [Fact]
        public void A_won_match_shows_the_rank_and_the_silver_an_ad_doubles_it_and_the_menu_follows()
        {
            StartMatch(1);
            PlayMatch(true, "WinWindow");
            Assert.Equal((MatchStatus.Ended, PlayerStatus.Won), (ServerMatch.status, ServerMatch.userStatus));
            Assert.True(Engine.RunUntil(() => Ui.Find("Buttons/watchAdsButton") != null, 3000));
            Assert.Equal("50", Text("rewardButton/rewardButtonText"));
            Assert.Equal("Rank 25", Text("RankAnimationView/titleText"));
            Assert.Equal(1, ServerUser.stars);

            Click("Buttons/watchAdsButton");
            Assert.True(Opened("RewardWindow/okButton"));
            Assert.Equal("Double reward!", Text("RewardWindow/titleText"));
            Assert.Equal("100", Text("receivedItemView/countText"));
            Assert.True(ServerMatch.doubled);
            Click("RewardWindow/okButton");
            Assert.True(Scene("Menu"));

            Assert.True(Engine.RunUntil(() => Text("TopBarView/silverText") == (silver + 2 * 50).ToString(), 3000));
            Assert.Null(DM.Match);
            Assert.Equal((1, 0), (StatisticsManager.Instance.MatchesWon, StatisticsManager.Instance.MatchesLost));
            Assert.Contains(ServerUser.dailyQuests, q => q.current_value > 0);
        }

        [Fact]
        public void A_lost_match_shows_the_loss_window_keeps_the_low_rank_and_counts_the_loss()
        {
            StartMatch(1);
            PlayMatch(false, "LossWindow");
            Assert.True(Engine.RunUntil(() => Ui.Find("Buttons/closeButton") != null, 3000));
            Assert.Equal("Defeat", Text("LossWindow/titleText"));
            Assert.Equal("Your rank is safe: no star lost.", Text("LossWindow/messageText"));
            Click("Buttons/closeButton");
            Assert.True(Scene("Menu"));
            Assert.Equal(silver + 10, DM.Silver);
            Assert.Equal((0, 1), (StatisticsManager.Instance.MatchesWon, StatisticsManager.Instance.MatchesLost));
        }
    }
}

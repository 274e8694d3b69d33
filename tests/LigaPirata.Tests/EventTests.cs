// The game event boss fight through the Menu and Game scenes as their files build them, against the server
// stand-in started here (Attack -> boss card -> rounds -> WinBossWindow / LossBossWindow -> event rewards on home, or
// PvP when the server has no event); TrainingMatchBehavior's round rules and a match from DataManager.CreateTrainingMatch.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Lanvedex;
using Lanvedex.Game;
using Lanvedex.Game.MatchBehavior;
using UnityEngine.StandIn;
using Xunit;
using BotInfo = Lanvedex.BotInfo;

namespace LigaPirata.Tests
{
    public class EventTests : TestWorld
    {
        private readonly List<string> log = new List<string>();

        public EventTests()
        {
            UnityEngine.Debug.onLog += OnLog;
            server.Settings.BotRoundSeconds = 0;
        }

        public override void Dispose()
        {
            UnityEngine.Debug.onLog -= OnLog;
            base.Dispose();
        }

        private void OnLog(string text) { log.Add(text); }

        // The object is there and its scripts have started (a window's buttons are wired in Start).
        private static bool Shown(string name) => Opened(name, 6000);

        // A player past the tutorials and the newbie help (no daily quests today, so no quest toast comes between), on to home.
        private new GameServerStandIn.User Home(int gold = 2000)
        {
            ComboBannerShowed(true);
            var user = KnownStart(u => (u.resources.gold, u.dailyQuestsDay) = (gold, server.State.Now.Date));
            Assert.True(base.Home());
            return user;
        }

        // Attack on home: the boss card (or the PvP opponent's card), then the Game scene's first round.
        private void Attack(string card)
        {
            UnityEngine.Random.InitState(7);   // the board and the bot's rolls come out the same each run
            Click("HomePage/AttackButton");
            Assert.True(Engine.RunUntil(() => DM.Match != null, 3000));
            Assert.True(card == null || Shown(card));
            Assert.True(Scene("Game"));
            Assert.True(Playing());
        }

        // Plays the round out with this attack (no swaps); waits for the round's result.
        private static void EndRound(int attack)
        {
            Process.Round.Attack = attack;
            Assert.True(Engine.RunUntil(() => !Process.IsPlay, 3000));
            Assert.True(Engine.RunUntil(() => Text("FightFlyPanel/Text") != null, 3000));
        }

        [Fact]
        public void Attack_with_an_event_fights_the_boss_a_win_gives_the_points_and_home_shows_the_event_rewards()
        {
            var user = Home();
            Attack("BossInfoView");
            Assert.Equal((E_MatchType.Match3Event, 1), (DM.Match.MatchType, DM.GameEventItem.Difficulty));
            Assert.Equal("Ghost Captain (lvl 1)", Text("OpponentView/nicknameText"));
            var item = user.eventItems.Single();
            Assert.Equal((DM.GameEventItem.Id, 10), (item.id, item.boss.reward_points));

            Click("shuffleBoostButton");
            EndRound(40);
            Assert.Equal(E_GameEventItemStatus.Play, DM.GameEventItem.Status);
            Assert.True(Engine.RunUntil(() => user.resources.boost_shuffle == 2, 3000));
            Assert.Equal(GameEventItemStatus.Play, item.status);
            int bossHp = DM.Match.OpponentRoundResult.HpLeft;
            Assert.True(bossHp > 0 && bossHp < DM.Match.OpponentRoundResult.Hp);
            Assert.True(Playing());
            Assert.Equal("2", Text("GameInterface/roundText"));

            EndRound(1000);
            Assert.True(Shown("Buttons/rewardButton"));
            Assert.Equal(("Ghost Fleet", "10"), (Text("WinBossWindow/bannerNameText"), Text("rewardButton/rewardButtonText")));
            Assert.Equal((GameEventItemStatus.Won, 10, 1), (item.status, user.eventPoints, user.eventWins));
            var reward = DM.GameEventRewards.Single();
            Assert.Equal((1, E_ReceivedItemType.Silver, 300), (reward.Id, reward.ReceivedItem.Type, reward.ReceivedItem.Count));
            int silver = DM.Silver;

            Click("Buttons/rewardButton");
            Assert.True(Scene("Menu"));
            Assert.True(Shown("GameEventRewardWindow/closeButton"));
            Assert.Equal(("Reward for 10 points!", "300 silver"), (Text("GameEventRewardWindow/messageText"), Text("GameEventRewardWindow/nameText")));
            Assert.Equal((silver + 300, silver + 300), (DM.Silver, user.resources.silver));
            Assert.Equal(10, DM.GameEvent.Points);
            Assert.True(DM.GameEventRewards == null && DM.GameEventItem == null && DM.Match == null);
            Click("GameEventRewardWindow/closeButton");
            Assert.True(Engine.RunUntil(() => allShown, 3000));
        }

        [Fact]
        public void A_lost_boss_fight_continues_for_gold_with_full_hp_and_the_boss_hp_kept_without_gold_offers_product_18()
        {
            var user = Home(25);
            Attack("BossInfoView");
            var item = user.eventItems.Single();
            EndRound(60);
            int bossMax = DM.Match.OpponentRoundResult.Hp;
            Assert.True(Shown("Buttons/continueButton"));
            Assert.Equal(("Keep fighting for 20 gold?", "-20"), (Text("LossBossWindow/messageText"), Text("continueButton/continueButtonText")));
            Assert.Equal(GameEventItemStatus.Lost, item.status);
            int bossHp = DM.Match.OpponentRoundResult.HpLeft, hp = DM.CurrShip.Hp;
            Assert.True(DM.Match.PlayerRoundResult.HpLeft < hp && bossHp < bossMax);

            user.resources.gold = 0;   // the server refuses the continue; after its error the button is there again
            Click("Buttons/continueButton");
            Assert.True(Shown("ErrorWindow/okButton"));
            Click("ErrorWindow/okButton");
            user.resources.gold = 25;
            Engine.Step(2);
            Click("Buttons/continueButton");
            Assert.True(Playing());
            Assert.Null(Ui.Find("LossBossWindow"));
            Assert.Equal((5, 5, GameEventItemStatus.Play), (DM.Gold, user.resources.gold, item.status));
            Assert.Equal((hp.ToString(), bossHp.ToString(), "1"), (Text("PlayerHpBar/text"), Text("OpponentHpBar/text"), Text("GameInterface/roundText")));
            EndRound(0);
            var (player, boss) = (DM.Match.PlayerRoundResult, DM.Match.OpponentRoundResult);
            Assert.Equal((hp, bossHp), (player.Hp - player.HpAdd, boss.Hp - boss.HpAdd));

            Assert.True(Shown("Buttons/continueButton"));
            Click("Buttons/continueButton");
            Assert.True(Shown("MessageWindow/okButton"));
            Assert.Equal("Not enough gold. Buy some?", Text("MessageWindow/messageText"));
            Click("MessageWindow/okButton");
            Assert.True(Shown("ErrorWindow/okButton"));
            Assert.Equal("The purchase did not go through.", Text("ErrorWindow/messageText"));
            Assert.Contains(log, l => l.EndsWith("Purchase failed: PaymentDeclined"));
            Click("ErrorWindow/okButton");
            Assert.Equal((5, 5), (DM.Gold, user.resources.gold));
            Engine.Step();
            Click("Buttons/continueButton");   // the offer again after the unpaid answer; its close ends the fight
            Assert.True(Shown("MessageWindow/cancelButton"));
            Click("MessageWindow/cancelButton");
            Assert.True(Scene("Menu"));
            Assert.True(DM.Match == null && DM.GameEventItem == null);
            Assert.Equal((GameEventItemStatus.Lost, 0), (item.status, user.eventPoints));
        }

        [Fact]
        public void Without_an_event_on_the_server_attack_runs_pvp()
        {
            var user = Home();
            Assert.NotNull(DM.GameEvent);
            server.Settings.EventEnabled = false;   // ended on the server: CreateGameEventItem answers 640
            Attack(null);
            Assert.Equal(E_MatchType.PVP, DM.Match.MatchType);
            Assert.Equal(DM.Match.Id, user.matches.Single().id);
            Assert.Empty(user.eventItems);
            Assert.Equal(DM.Match.OpponentInfo.Nickname, Text("OpponentView/nicknameText"));
        }

        private static MatchRoundResult Play(TrainingMatchBehavior behavior, Round round, int number, int attack, int defense, params E_ChipType[] buffs)
        {
            round.Restart(number, E_ChipType.Wheel, new List<E_ChipType>());
            (round.Attack, round.Defense) = (attack, defense);
            foreach (var buff in buffs)
                round.CollectBuff(buff);
            Run(behavior.SendingEndMatchRound(0, round, null, null));
            MatchRoundResult result = null;
            Run(behavior.ReceivingGetMatchRound(0, round, r => result = r, null));
            return result;
        }

        private static TrainingMatchBehavior Training(BotInfo bot, float dodge = 0f) => new TrainingMatchBehavior(bot,
            new Ship(new ShipType(1, 1, 100, 1, 1.5f, 1f, dodge, 1, 0, 0, 0, 0, 0)), new Ship(new ShipType(2, 1, 120, 2, 1.2f, 0.5f, dodge, 4, 0, 0, 0, 0, 0)),
            new SkinPropertyHandler(new E_SkinPropertyType[0], false));

        [Fact]
        public void Training_rounds_take_the_bot_attack_and_defence_in_their_ranges_with_dodge_off_the_damage()
        {
            var attacks = new HashSet<int>();
            for (int seed = 0; seed < 300; seed++)
            {
                UnityEngine.Random.InitState(seed);
                var r = Play(Training(new BotInfo(2, 4, 1, 20, 30, 10, 20, 0f), 0.2f), new Round(30f), 1, 40, 10);
                var (p, o) = (r.PlayerRoundResult, r.OpponentRoundResult);
                attacks.Add(o.Attack);
                Assert.Equal((60, 10, E_MatchStatus.Started), (p.Attack, p.Defense, r.MatchStatus));
                Assert.InRange(o.Attack, 24, 34);           // 20..29 x 1.2
                Assert.InRange(o.Defense, 5, 9);            // 10..19 x 0.5
                Assert.InRange(p.DodgeAttack, 0, o.Attack * 0.2f);
                Assert.InRange(o.DodgeAttack, 0, 60 * 0.2f);
                Assert.Equal(100 - Math.Max(o.Attack - p.DodgeAttack - 10, 0), p.HpLeft);
                Assert.Equal(120 - Math.Max(60 - o.DodgeAttack - o.Defense, 0), o.HpLeft);
                Assert.False(o.IsHeartBuff || o.IsOctopusBuff || o.IsParrotBuff);
            }
            Assert.Contains(24, attacks);
            Assert.Contains(34, attacks);
        }

        [Fact]
        public void Training_buffs_heal_and_weaken_the_bot_and_the_match_ends_after_round_3_or_at_0_hp()
        {
            var training = Training(new BotInfo(2, 4, 1, 40, 41, 0, 1, 1f));   // attack 40, defence 0, every buff
            var round = new Round(30f);
            var r1 = Play(training, round, 1, 10, 0, E_ChipType.ParrotBuff, E_ChipType.OctopusBuff);
            Assert.Equal((52, 105, 48), (r1.PlayerRoundResult.HpLeft, r1.OpponentRoundResult.HpLeft, r1.OpponentRoundResult.Attack));
            Assert.True(r1.OpponentRoundResult.IsParrotBuff && r1.OpponentRoundResult.IsOctopusBuff && !r1.OpponentRoundResult.IsHeartBuff);
            var r2 = Play(training, round, 2, 10, 0, E_ChipType.HeartBuff);
            Assert.Equal((82, 30, 40), (r2.PlayerRoundResult.Hp, r2.PlayerRoundResult.HpAdd, r2.PlayerRoundResult.HpLeft));
            Assert.Equal((42, 0), (r2.OpponentRoundResult.Attack, r2.OpponentRoundResult.Defense));   // 48 x 0.95 x 0.95
            Assert.Equal((120, 15, 105, E_MatchStatus.Started), (r2.OpponentRoundResult.Hp, r2.OpponentRoundResult.HpAdd, r2.OpponentRoundResult.HpLeft, r2.MatchStatus));
            var r3 = Play(training, round, 3, 0, 20);
            Assert.Equal((12, 120), (r3.PlayerRoundResult.HpLeft, r3.OpponentRoundResult.HpLeft));
            Assert.Equal((E_MatchStatus.Ended, E_PlayerStatus.Lost, E_PlayerStatus.Won), (r3.MatchStatus, r3.PlayerRoundResult.PlayerStatus, r3.OpponentRoundResult.PlayerStatus));

            var sunk = Play(Training(new BotInfo(2, 4, 1, 400, 401, 0, 1, 0f)), new Round(30f), 1, 200, 30);
            Assert.Equal((0, 0, E_MatchStatus.Ended), (sunk.PlayerRoundResult.HpLeft, sunk.OpponentRoundResult.HpLeft, sunk.MatchStatus));
            Assert.Equal(E_PlayerStatus.Won, sunk.PlayerRoundResult.PlayerStatus);   // 100 HP + 30 defence > 120 HP + 0
            var won = Play(Training(new BotInfo(2, 4, 1, 10, 11, 0, 1, 0f)), new Round(30f), 1, 200, 0);
            Assert.Equal((E_MatchStatus.Ended, E_PlayerStatus.Won, 88), (won.MatchStatus, won.PlayerRoundResult.PlayerStatus, won.PlayerRoundResult.HpLeft));
        }

        [Fact]
        public void A_training_match_from_DataManager_plays_against_the_bot_to_its_end_without_the_server()
        {
            var user = Home();
            DM.CreateTrainingMatch();
            Assert.Equal((E_MatchType.Training, "Old Sea Dog", 20, 30), (DM.Match.MatchType, DM.Match.OpponentInfo.Nickname, DM.Match.BotInfo.AttackMin, DM.Match.BotInfo.AttackMax));
            SceneController.Instance.LoadScene(E_SceneBuildIndex.Game);
            Assert.True(Scene("Game"));
            Assert.True(Playing());
            Assert.Equal("Old Sea Dog", Text("OpponentView/nicknameText"));
            for (int number = 1; number <= 3; number++)
            {
                Assert.Equal(number.ToString(), Text("GameInterface/roundText"));
                EndRound(0);
                Assert.True(Engine.RunUntil(() => Process.IsPlay || Ui.Find("LossWindow") != null, 3000));
            }
            Assert.True(DM.Match.IsEnd);
            Assert.Equal(E_PlayerStatus.Lost, DM.Match.PlayerRoundResult.PlayerStatus);
            Assert.True(Shown("Buttons/closeButton"));
            Click("Buttons/closeButton");
            Assert.True(Scene("Menu"));
            Assert.Null(DM.Match);
            Assert.True(user.matches.Count == 0 && user.eventItems.Count == 0);
            Assert.Equal((1, 3), (StatisticsManager.Instance.MatchesLost, user.resources.boost_shuffle));
        }
    }
}

// The rules the match rests on: GameProcess scoring and combos on a board dealt from given chips (the GameProcess and
// CameraController of the Game scene file), SkinPropertyHandler, the next round's settings, Match results.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvedex;
using Lanvedex.Game;
using Lanvedex.Game.MatchBehavior;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using E = Lanvedex.E_ChipType;

namespace LigaPirata.Tests
{
    public class GameRulesTests : FreshState
    {
        // Types 2,3,5,6 in a pattern with no two equal neighbours and no move; W W . W at the bottom left (swap (2,0)-(2,1)
        // lines up three wheels), then cannons Z Z at (1,2),(2,2) fall beside the cannon at (3,1): a combo.
        private static E[] DesignedBoard()
        {
            var chips = new List<E> { E.Barrel };   // the round's lucky chip comes first
            for (int c = 0; c < 8; c++)
                for (int r = 0; r < 8; r++)
                    chips.Add(new[] { E.Revolver, E.Bomb, E.Blades, E.Shield }[(c + 2 * r) % 4]);
            foreach (var (c, r, type) in new[] { (0, 0, E.Wheel), (1, 0, E.Wheel), (2, 1, E.Wheel), (1, 2, E.Cannon), (2, 2, E.Cannon), (3, 1, E.Cannon) })
                chips[1 + c * 8 + r] = type;
            chips.AddRange(new[] { E.Wheel, E.Cannon, E.Wheel, E.Cannon, E.Revolver, E.Cannon });   // the chips that fall in
            return chips.ToArray();
        }

        private static GameProcess NewBoard(params E_SkinPropertyType[] skinProperties)
        {
            var scene = JObject.Parse(File.ReadAllText(Path.Combine(Engine.AssetsPath, "Scenes", "Game.json")));
            var parts = new JArray(scene["objects"].Where(o => (string)o["name"] == "CameraController" || (string)o["name"] == "GameProcess"));
            var board = (GameObject)AssetLoader.FromJson(new JObject { ["name"] = "Board", ["children"] = parts }, typeof(GameObject), "Board");
            Object.Instantiate(board);
            var process = Ui.Find<GameProcess>("GameProcess");
            process.Init(1, new SkinPropertyHandler(skinProperties, false));
            process.StartRound(new RoundSettings(new List<E>(), new List<E>(), true, DesignedBoard()));
            Assert.True(Engine.RunUntil(() => process.IsPlay, 3000));
            return process;
        }

        private static void Swap(GameProcess process, string from, string to)
        {
            Drag(from, to);
            Engine.Step();
            Assert.True(Engine.RunUntil(() => process.IsAllChipsStopped, 3000));
        }

        [Fact]
        public void A_swap_scores_each_line_and_a_line_that_falls_together_adds_the_combo_and_the_skin_bonus()
        {
            GameProcess process = NewBoard(E_SkinPropertyType.CollectCannonsAdd_1, E_SkinPropertyType.ComboAdd_1);
            var grid = Ui.Find<Grid>("GameProcess/grid");
            var infos = new List<ChipMatchInfo>();
            var combos = new List<int>();
            System.Action<ChipMatchInfo> onMatch = infos.Add;
            System.Action<int> onCombo = combos.Add;
            GameProcess.onChipMatchCollected += onMatch;
            GameProcess.onComboEnded += onCombo;
            try
            {
                Assert.Equal(E.Barrel, process.Round.LuckyChipType);
                Chip shield = grid.GetChip(7, 6), blades = grid.GetChip(6, 6);
                Swap(process, "Cell 6-6", "Cell 7-6");
                Assert.Equal((blades, shield), (grid.GetChip(6, 6), grid.GetChip(7, 6)));
                Assert.Empty(infos);

                Swap(process, "Cell 2-0", "Cell 2-1");
                Assert.Equal(new[] { (E.Wheel, 3, 0, 3), (E.Cannon, 3, 2, 7) }, infos.Select(i => (i.chipType, i.chipCount, i.combo, i.points)));
                Assert.Equal((7, 3), ((int)process.Round.Attack, (int)process.Round.Defense));
                Assert.Equal(new[] { 2 }, combos);
            }
            finally
            {
                GameProcess.onChipMatchCollected -= onMatch;
                GameProcess.onComboEnded -= onCombo;
            }
        }

        [Fact]
        public void Skin_properties_add_to_lines_speed_up_the_hint_guard_against_debuffs_and_raise_buff_chances()
        {
            var skin = new SkinPropertyHandler(new[] { E_SkinPropertyType.CollectCannonsAdd_1, E_SkinPropertyType.CollectWheelsOrBombsAdd_1, E_SkinPropertyType.Collect4ChipsAdd_2,
                E_SkinPropertyType.ComboAdd_1, E_SkinPropertyType.Combo5xAdd_2, E_SkinPropertyType.ShowHintAfterSec_1, E_SkinPropertyType.ProtectionParrotDebuff,
                E_SkinPropertyType.ChanceHeartBuff_30, E_SkinPropertyType.HeartBuffAdd_15 }, false);
            var plain = new SkinPropertyHandler(new E_SkinPropertyType[0], false);
            var newbie = new SkinPropertyHandler(new E_SkinPropertyType[0], true);

            Assert.Equal(new[] { 1, 3, 3, 4, 0 }, new[] { skin.GetBonus(E.Cannon, 3, 0), skin.GetBonus(E.Bomb, 4, 0), skin.GetBonus(E.Shield, 3, 5), skin.GetBonus(E.Wheel, 5, 2), plain.GetBonus(E.Cannon, 5, 6) });
            Assert.Equal(new[] { true, false, true, true, false }, new[] { skin.CheckSingleHint(1f), plain.CheckSingleHint(3.9f), plain.CheckSingleHint(4f), newbie.CheckSingleHint(0.1f), skin.CheckSingleHint(0.5f) });
            var debuffs = new List<E> { E.OctopusBuff, E.ParrotBuff };
            skin.RemoveProtectionDebuffs(debuffs);
            Assert.Equal(new[] { E.OctopusBuff }, debuffs);
            var chances = skin.GetBuffChances(new List<E> { E.HeartBuff, E.ScatterBuff });
            Assert.Equal(new[] { 0.3f, 0.1f, 0f, 0f, 0f }, new[] { E.HeartBuff, E.ScatterBuff, E.SpyglassBuff, E.OctopusBuff, E.ParrotBuff }.Select(t => chances[t]));
            Assert.Equal((45, 30), (skin.GetBuffHeartHp(), plain.GetBuffHeartHp()));
        }

        // PvP and training share the rule: scatter and spyglass always, the heart once HP is lost, octopus and parrot except
        // after round 2; the opponent's octopus and parrot of the last round come as debuffs.
        [Fact]
        public void The_next_round_settings_follow_the_last_round_result()
        {
            var type = new ShipType(1, 2, 100, 5, 1f, 1f, 0f, 10, 200, 55, 33, 17, 4);
            var bot = new BotInfo(1, 10, 1, 40, 41, 0, 1, 1f);   // attack 40, defense 0, every buff
            var behavior = new TrainingMatchBehavior(bot, new Ship(type), new Ship(type), new SkinPropertyHandler(new E_SkinPropertyType[0], false));
            var round = new Round(30f);
            var settings = new List<RoundSettings> { behavior.GetRoundSettings(round) };
            for (int number = 1; number <= 2; number++)
            {
                round.Restart(number, E.Wheel, settings.Last().ActiveDebuffs);
                Run(behavior.SendingEndMatchRound(0, round, null, null));
                settings.Add(behavior.GetRoundSettings(round));
            }

            Assert.Equal(new[] { E.ScatterBuff, E.SpyglassBuff, E.OctopusBuff, E.ParrotBuff }, settings[0].PossibleBuffs);
            Assert.Empty(settings[0].ActiveDebuffs);
            Assert.Equal(new[] { E.ScatterBuff, E.SpyglassBuff, E.HeartBuff, E.OctopusBuff, E.ParrotBuff }, settings[1].PossibleBuffs);
            Assert.Equal(new[] { E.OctopusBuff, E.ParrotBuff }, settings[1].ActiveDebuffs);
            Assert.Equal(new[] { E.ScatterBuff, E.SpyglassBuff, E.HeartBuff }, settings[2].PossibleBuffs);
            Assert.Equal(new[] { E.OctopusBuff, E.ParrotBuff }, settings[2].ActiveDebuffs);
            Assert.True(settings.All(s => s.IsBoostEnabled && s.BufferChipTypes.Length == 0));
        }

        [Fact]
        public void A_match_takes_each_round_result_and_ends_when_the_server_says_so()
        {
            var player = new PlayerRoundResult(E_PlayerStatus.Won, 30, 10, 0, false, false, false, 100, 80, 0);
            var opponent = new PlayerRoundResult(E_PlayerStatus.Lost, 20, 5, 2, false, true, false, 90, 0, 0);
            var match = new Match(E_MatchType.PVP, 5, null, null);
            Assert.Equal((E_MatchStatus.Started, false, true, true), (match.MatchStatus, match.IsEnd, match.IsBoostSpent, match.IsDailyQuestEnabled));

            match.SetMatchRoundResult(new MatchRoundResult(player, opponent, E_MatchStatus.Started, 0));
            Assert.Equal((false, true), (match.IsEnd, match.IsAnimationBattle));
            match.SetMatchRoundResult(new MatchRoundResult(player, opponent, E_MatchStatus.Ended, 50));
            Assert.Equal((true, true, 50), (match.IsEnd, match.IsAnimationBattle, match.RewardSilver));
            Assert.Same(opponent, match.OpponentRoundResult);
            match.SetMatchRoundResult(new MatchRoundResult(player, opponent, E_MatchStatus.Disconnection, 0));
            Assert.Equal((true, false), (match.IsEnd, match.IsAnimationBattle));

            var training = new Match(E_MatchType.Training, 1, null, null);
            Assert.Equal((false, false), (training.IsBoostSpent, training.IsDailyQuestEnabled));
            Assert.True(new Match(E_MatchType.Match3Event, 2, null, null).IsBoostSpent);
        }
    }
}

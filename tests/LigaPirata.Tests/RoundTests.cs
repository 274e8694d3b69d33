using System.Collections.Generic;
using Lanvedex;
using Lanvedex.Game;
using Xunit;

namespace LigaPirata.Tests
{
    public class RoundTests : FreshState
    {
        [Fact]
        public void A_restart_clears_the_counters_and_buffs_and_the_third_round_is_final()
        {
            var round = new Round(60f);
            round.Restart(1, E_ChipType.Bomb, new List<E_ChipType> { E_ChipType.OctopusBuff, E_ChipType.ParrotBuff });
            round.UseBoost(E_BoostType.Catch);
            round.UseBoost(E_BoostType.Hint);
            round.UseBoost(E_BoostType.Hint);
            round.Attack = 30;
            round.TimeLeft = 12f;
            round.CollectBuff(E_ChipType.HeartBuff);
            round.RemoveDebuff(E_ChipType.OctopusBuff);

            Assert.Equal(new[] { 1, 0, 0, 2 }, new int[] { round.CatchBoostUsed, round.CleanBoostUsed, round.ShuffleBoostUsed, round.HintBoostUsed });
            Assert.True(round.IsBuffCollected(E_ChipType.HeartBuff));
            Assert.False(round.IsDebuffContains(E_ChipType.OctopusBuff));
            Assert.True(round.IsDebuffContains(E_ChipType.ParrotBuff));
            Assert.False(round.IsFinal);

            round.Restart(3, E_ChipType.Shield, new List<E_ChipType>());
            Assert.Equal(new[] { 3, 0, 0, 0, 0, 0 }, new int[] { round.Number, round.CatchBoostUsed, round.HintBoostUsed, round.Attack, round.Defense, round.CleanBoostUsed });
            Assert.Equal(60f, (float)round.TimeLeft);
            Assert.Equal(E_ChipType.Shield, round.LuckyChipType);
            Assert.False(round.IsBuffCollected(E_ChipType.HeartBuff));
            Assert.True(round.IsFinal);
        }
    }
}

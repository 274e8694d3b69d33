/*
 * Holds the live state of one round: its number, lucky chip type, attack and defense, how often
 * each boost was used, time left, collected buffs and remaining debuffs. The constructor fixes the
 * round length, and each Restart resets all counters and time for the next round and takes in a
 * fresh debuff list. During play, UseBoost, CollectBuff and RemoveDebuff change that state, and
 * IsBuffCollected and IsDebuffContains read it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game
{
    public class Round
    {
        public ObscuredInt Number { get; private set; }
        public E_ChipType LuckyChipType { get; private set; }

        public ObscuredInt Attack { get; set; }
        public ObscuredInt Defense { get; set; }
        public ObscuredInt CatchBoostUsed { get; private set; }
        public ObscuredInt CleanBoostUsed { get; private set; }
        public ObscuredInt ShuffleBoostUsed { get; private set; }
        public ObscuredInt HintBoostUsed { get; private set; }

        public ObscuredFloat TimeLeft { get; set; }
        /// <summary>
        /// Only round number 3 counts as final, so Restart(3, ...) makes this true and any other
        /// number makes it false.
        /// </summary>
        public bool IsFinal { get { return Number == 3; } }

        /// <summary>
        /// CollectBuff never checks for duplicates, so one chip type can appear here more than
        /// once.
        /// </summary>
        private List<E_ChipType> buffs = new List<E_ChipType>();
        private List<E_ChipType> debuffs = new List<E_ChipType>();
        /// <summary>
        /// Full round duration, copied into TimeLeft by the constructor and again by every Restart.
        /// </summary>
        private float roundTime;

        public Round(float roundTime)
        {
            this.roundTime = roundTime;
            TimeLeft = roundTime;
        }

        public void Restart(int number, E_ChipType luckyChipType, List<E_ChipType> debuffs)
        {
            Number = number;
            LuckyChipType = luckyChipType;
            // The caller's list is kept by reference, not copied, so RemoveDebuff later changes
            // that same list.
            this.debuffs = debuffs;

            buffs.Clear();
            CatchBoostUsed = 0;
            CleanBoostUsed = 0;
            ShuffleBoostUsed = 0;
            HintBoostUsed = 0;
            TimeLeft = roundTime;
            Attack = 0;
            Defense = 0;

            // After the reset, every obscured field gets a new crypto key, so its encrypted
            // in-memory form differs from the previous round; LuckyChipType is a plain enum and is
            // not included.
            CatchBoostUsed.RandomizeCryptoKey();
            CleanBoostUsed.RandomizeCryptoKey();
            ShuffleBoostUsed.RandomizeCryptoKey();
            HintBoostUsed.RandomizeCryptoKey();
            TimeLeft.RandomizeCryptoKey();
            Number.RandomizeCryptoKey();
            Attack.RandomizeCryptoKey();
            Defense.RandomizeCryptoKey();
        }

        /// <summary>
        /// Adds one to the counter for the given boost; any other value only logs a warning and
        /// leaves all counters unchanged.
        /// </summary>
        public void UseBoost(E_BoostType boostType)
        {
            switch (boostType)
            {
                case E_BoostType.Catch:
                    CatchBoostUsed++;
                    break;
                case E_BoostType.Clean:
                    CleanBoostUsed++;
                    break;
                case E_BoostType.Shuffle:
                    ShuffleBoostUsed++;
                    break;
                case E_BoostType.Hint:
                    HintBoostUsed++;
                    break;
                default:
                    Debug.LogWarning("UseBoost value out of range");
                    break;
            }
        }

        public bool IsBuffCollected(E_ChipType buffChipType)
        {
            return buffs.Contains(buffChipType);
        }

        public void CollectBuff(E_ChipType buffChipType)
        {
            buffs.Add(buffChipType);
        }

        public bool IsDebuffContains(E_ChipType debuffChipType)
        {
            return debuffs.Contains(debuffChipType);
        }

        public void RemoveDebuff(E_ChipType debuffChipType)
        {
            // List.Remove deletes only the first matching entry and does nothing if the type is
            // absent.
            debuffs.Remove(debuffChipType);
        }
    }
}

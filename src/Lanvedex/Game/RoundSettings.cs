/*
 * Carries the setup for a round: buffs that may appear, debuffs in effect, whether boosts are
 * allowed and the buffer chip types. The constructor stores the given lists and array without
 * copying them.
 */
using System.Collections.Generic;

namespace Lanvedex.Game
{

    public class RoundSettings
    {
        public List<E_ChipType> PossibleBuffs { get; private set; }
        public List<E_ChipType> ActiveDebuffs { get; private set; }
        public bool IsBoostEnabled { get; private set; }
        public E_ChipType[] BufferChipTypes { get; private set; }

        public RoundSettings(List<E_ChipType> possibleBuffs, List<E_ChipType> activeDebuffs, bool isBoostEnabled, E_ChipType[] bufferChipTypes)
        {
            PossibleBuffs = possibleBuffs;
            ActiveDebuffs = activeDebuffs;
            BufferChipTypes = bufferChipTypes;
            IsBoostEnabled = isBoostEnabled;
        }

        /// <summary>
        /// Joins each collection with "|", so buffs A and B print as A|B; string.Join throws if any
        /// of the collections is null.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[RoundSettings] PossibleBuffs: {0}, ActiveDebuffs: {1}, IsBoostEnabled: {2}, BufferChipTypes: {3}",
                 string.Join("|", PossibleBuffs), string.Join("|", ActiveDebuffs), IsBoostEnabled, string.Join("|", BufferChipTypes));
        }
    }
}

/*
 * Turns the skin property list given at construction into gameplay modifiers: extra points for a
 * match, when to show an idle hint, removal of protected buff chips, buff drop chances and heart
 * buff hit points. Every public method scans the same stored list, and none of them changes it, so
 * the methods can be called in any order and as often as needed. Properties that a method does not
 * handle are ignored by it, so one list can mix bonus, hint, protection, chance and heart entries.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Lanvedex.Game
{
	public class SkinPropertyHandler
	{
		/// <summary>
		/// Copy of the constructor's array that every query loops over; a type listed twice is
		/// applied twice wherever effects are summed.
		/// </summary>
		private List<E_SkinPropertyType> skinPropertyTypes;
		/// <summary>
		/// Read only by CheckSingleHint, where it overrides every other hint delay.
		/// </summary>
		private bool isHelpNewbie;



		public SkinPropertyHandler(E_SkinPropertyType[] skinPropertyTypes, bool isHelpNewbie)
		{
			// Copying into a new list means later changes to the caller's array do not alter this
			// handler's properties.
			this.skinPropertyTypes = new List<E_SkinPropertyType>(skinPropertyTypes);
			this.isHelpNewbie = isHelpNewbie;
		}

		/// <summary>
		/// Adds up the bonus from every matching property; effects stack and never replace each
		/// other, and the result is 0 for an empty list. Example: a four-wheel match with
		/// CollectWheelsAdd_1, CollectWheelsOrBombsAdd_1 and Collect4WheelsAdd_2 gives 1 + 1 + 2 =
		/// 4.
		/// </summary>
		public int GetBonus(E_ChipType chipType, int matchCount, int combo)
		{
			int value = 0;

			foreach(E_SkinPropertyType skinPropertyType in this.skinPropertyTypes)
			{
				switch(skinPropertyType)
				{
					// The single-type cases add 1 only when the matched chip is that exact type.
					case E_SkinPropertyType.CollectWheelsAdd_1:
						if(chipType == E_ChipType.Wheel)
							value++;
						break;

					case E_SkinPropertyType.CollectBombsAdd_1:
						if(chipType == E_ChipType.Bomb)
							value++;
						break;

					case E_SkinPropertyType.CollectBladesAdd_1:
						if(chipType == E_ChipType.Blades)
							value++;
						break;

					case E_SkinPropertyType.CollectCannonsAdd_1:
						if(chipType == E_ChipType.Cannon)
							value++;
						break;

					case E_SkinPropertyType.CollectBarrelsAdd_1:
						if(chipType == E_ChipType.Barrel)
							value++;
						break;

					case E_SkinPropertyType.CollectRevolversAdd_1:
						if(chipType == E_ChipType.Revolver)
							value++;
						break;

					case E_SkinPropertyType.CollectShieldsAdd_1:
						if(chipType == E_ChipType.Shield)
							value++;
						break;

					// Same chip checks as the cases above, but each is worth 2.
					case E_SkinPropertyType.CollectWheelsAdd_2:
						if(chipType == E_ChipType.Wheel)
							value += 2;
						break;

					case E_SkinPropertyType.CollectBombsAdd_2:
						if(chipType == E_ChipType.Bomb)
							value += 2;
						break;

					case E_SkinPropertyType.CollectBladesAdd_2:
						if(chipType == E_ChipType.Blades)
							value += 2;
						break;

					case E_SkinPropertyType.CollectCannonsAdd_2:
						if(chipType == E_ChipType.Cannon)
							value += 2;
						break;

					case E_SkinPropertyType.CollectBarrelsAdd_2:
						if(chipType == E_ChipType.Barrel)
							value += 2;
						break;

					case E_SkinPropertyType.CollectRevolversAdd_2:
						if(chipType == E_ChipType.Revolver)
							value += 2;
						break;

					case E_SkinPropertyType.CollectShieldsAdd_2:
						if(chipType == E_ChipType.Shield)
							value += 2;
						break;

					// Each pair case adds 1 if the chip is either of its two types, never 2,
					// because one chip matches at most one side.
					case E_SkinPropertyType.CollectWheelsOrBombsAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Bomb
						)
							value++;
						break;

					case E_SkinPropertyType.CollectWheelsOrBladesAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Blades
						)
							value++;
						break;

					case E_SkinPropertyType.CollectWheelsOrCannonsAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Cannon
						)
							value++;
						break;

					case E_SkinPropertyType.CollectWheelsOrBarrelsAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Barrel
						)
							value++;
						break;

					case E_SkinPropertyType.CollectWheelsOrRevolversAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Revolver
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectWheelsOrShieldsAdd_1:
						if(chipType == E_ChipType.Wheel
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBombsOrBladesAdd_1:
						if(chipType == E_ChipType.Bomb
						|| chipType == E_ChipType.Blades
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBombsOrCannonsAdd_1:
						if(chipType == E_ChipType.Bomb
						|| chipType == E_ChipType.Cannon
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBombsOrBarrelsAdd_1:
						if(chipType == E_ChipType.Bomb
						|| chipType == E_ChipType.Barrel
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBombsOrRevolversAdd_1:
						if(chipType == E_ChipType.Bomb
						|| chipType == E_ChipType.Revolver
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectBombsOrShieldsAdd_1:
						if(chipType == E_ChipType.Bomb
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBladesOrCannonsAdd_1:
						if(chipType == E_ChipType.Blades
						|| chipType == E_ChipType.Cannon
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBladesOrBarrelsAdd_1:
						if(chipType == E_ChipType.Blades
						|| chipType == E_ChipType.Barrel
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBladesOrRevolversAdd_1:
						if(chipType == E_ChipType.Blades
						|| chipType == E_ChipType.Revolver
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectBladesOrShieldsAdd_1:
						if(chipType == E_ChipType.Blades
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;

					case E_SkinPropertyType.CollectCannonsOrBarrelsAdd_1:
						if(chipType == E_ChipType.Cannon
						|| chipType == E_ChipType.Barrel
						)
							value++;
						break;

					case E_SkinPropertyType.CollectCannonsOrRevolversAdd_1:
						if(chipType == E_ChipType.Cannon
						|| chipType == E_ChipType.Revolver
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectCannonsOrShieldsAdd_1:
						if(chipType == E_ChipType.Cannon
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;

					case E_SkinPropertyType.CollectBarrelsOrRevolversAdd_1:
						if(chipType == E_ChipType.Barrel
						|| chipType == E_ChipType.Revolver
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectBarrelsOrShieldsAdd_1:
						if(chipType == E_ChipType.Barrel
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;
						
					case E_SkinPropertyType.CollectRevolversOrShieldsAdd_1:
						if(chipType == E_ChipType.Revolver
						|| chipType == E_ChipType.Shield
						)
							value++;
						break;

					// These two ignore the chip type and only test the match size, so a three-chip
					// match gets nothing from them.
					case E_SkinPropertyType.Collect4ChipsAdd_1:
						if(matchCount >= 4)
							value++;
						break;
						
					case E_SkinPropertyType.Collect4ChipsAdd_2:
						if(matchCount >= 4)
							value += 2;
						break;

					// Both the chip type and a match of at least four are needed; a five-chip
					// match of the right type still adds just 1.
					case E_SkinPropertyType.Collect4WheelsAdd_1:
						if(chipType == E_ChipType.Wheel
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4BombsAdd_1:
						if(chipType == E_ChipType.Bomb
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4BladesAdd_1:
						if(chipType == E_ChipType.Blades
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4CannonsAdd_1:
						if(chipType == E_ChipType.Cannon
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4BarrelsAdd_1:
						if(chipType == E_ChipType.Barrel
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4RevolversAdd_1:
						if(chipType == E_ChipType.Revolver
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4ShieldsAdd_1:
						if(chipType == E_ChipType.Shield
						&& matchCount >= 4
						)
							value++;
						break;

					case E_SkinPropertyType.Collect4WheelsAdd_2:
						if(chipType == E_ChipType.Wheel
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4BombsAdd_2:
						if(chipType == E_ChipType.Bomb
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4BladesAdd_2:
						if(chipType == E_ChipType.Blades
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4CannonsAdd_2:
						if(chipType == E_ChipType.Cannon
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4BarrelsAdd_2:
						if(chipType == E_ChipType.Barrel
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4RevolversAdd_2:
						if(chipType == E_ChipType.Revolver
						&& matchCount >= 4
						)
							value += 2;
						break;

					case E_SkinPropertyType.Collect4ShieldsAdd_2:
						if(chipType == E_ChipType.Shield
						&& matchCount >= 4
						)
							value += 2;
						break;

					// Any positive combo qualifies. With combo 5, ComboAdd_1 and Combo5xAdd_3
					// together give 1 + 3 = 4, since the checks are independent.
					case E_SkinPropertyType.ComboAdd_1:
						if(combo > 0)
							value++;
						break;

					case E_SkinPropertyType.Combo5xAdd_2:
						if(combo >= 5)
							value += 2;
						break;

					case E_SkinPropertyType.Combo5xAdd_3:
						if(combo >= 5)
							value += 3;
						break;
				}
			}

			return value;
		}

		/// <summary>
		/// Decides whether the hint should appear after the given inactivity time by testing
		/// thresholds from lowest to highest and returning at the first one passed: 0.1 for the
		/// newbie flag, then 1 or 2 from hint properties, then the default of 4. Example: with
		/// ShowHintAfterSec_1 and 1.5 passed in, it returns true; without any hint property the
		/// same input returns false.
		/// </summary>
		public bool CheckSingleHint(float inactivityTime)
		{
			if (this.isHelpNewbie
			&& inactivityTime >= 0.1f
			)
				return true;

			// All entries are checked, so owning both hint properties behaves like owning only the
			// shorter one.
			foreach(E_SkinPropertyType skinPropertyType in this.skinPropertyTypes)
			{
				switch(skinPropertyType)
				{
					case E_SkinPropertyType.ShowHintAfterSec_1:
						if(inactivityTime >= 1)
							return true;
						break;

					case E_SkinPropertyType.ShowHintAfterSec_2:
						if(inactivityTime >= 2)
							return true;
						break;
				}
			}

			// Fallback delay used whether or not any hint property is present.
			if(inactivityTime >= 4)
				return true;

			return false;
		}

		/// <summary>
		/// Edits the caller's list in place and returns nothing. Walking from the end keeps
		/// RemoveAt from shifting items that have not been checked yet. Example: [ParrotBuff,
		/// HeartBuff, ParrotBuff] with ProtectionParrotDebuff becomes [HeartBuff].
		/// </summary>
		public void RemoveProtectionDebuffs(List<E_ChipType> chipTypes)
		{
			for(int i = chipTypes.Count - 1; i >= 0; i--)
			{

				if(this.IsProtectionDebuff(chipTypes[i]))
				{
					chipTypes.RemoveAt(i);
					continue;
				}
			}
		}

		/// <summary>
		/// True if any owned protection property names this chip type; only ParrotBuff and
		/// OctopusBuff can ever return true.
		/// </summary>
		private bool IsProtectionDebuff(E_ChipType chipType)
		{
			foreach(E_SkinPropertyType skinPropertyType in this.skinPropertyTypes)
			{
				switch(skinPropertyType)
				{
					case E_SkinPropertyType.ProtectionParrotDebuff:
						if(chipType == E_ChipType.ParrotBuff)
							return true;
						break;

					case E_SkinPropertyType.ProtectionOctopusDebuff:
						if(chipType == E_ChipType.OctopusBuff)
							return true;
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Builds a fresh map per call. All five buff types start at 0 so a buff missing from
		/// possibleBuffs still has a key with chance 0; listed buffs get their computed chance.
		/// </summary>
		public Dictionary<E_ChipType, float> GetBuffChances(List<E_ChipType> possibleBuffs)
		{
			Dictionary<E_ChipType, float> buffChances = new Dictionary<E_ChipType, float>()
			{
				{ E_ChipType.ScatterBuff, 0f},
				{ E_ChipType.SpyglassBuff, 0f},
				{ E_ChipType.HeartBuff, 0f},
				{ E_ChipType.OctopusBuff, 0f},
				{ E_ChipType.ParrotBuff, 0f}
			};

			for (int i=0; i < possibleBuffs.Count; ++i)
			{
				// The indexer adds a key for any other chip type as well, with the 0 that
				// GetBuffChance gives it; duplicates in the input just write the same value again.
				buffChances[possibleBuffs[i]] = this.GetBuffChance(possibleBuffs[i]);
			}

			return buffChances;
		}

		/// <summary>
		/// Starts from a base chance of 0.1 for each of the five buff types and 0 for anything
		/// else, then lets chance properties replace that value. Replacements are assignments, not
		/// sums, so the last matching entry in the list wins: ChanceHeartBuff_30 followed by
		/// ChanceHeartBuff_15 yields 0.15.
		/// </summary>
		private float GetBuffChance(E_ChipType chipType)
		{
			float result = 0f;

			switch(chipType)
			{
				case E_ChipType.ScatterBuff:

					result = 0.1f;

					break;

				case E_ChipType.SpyglassBuff:

					result = 0.1f;

					break;

				case E_ChipType.HeartBuff:

					result = 0.1f;

					break;

				case E_ChipType.OctopusBuff:

					result = 0.1f;

					break;

				case E_ChipType.ParrotBuff:

					result = 0.1f;

					break;
			}

			// No property here touches ScatterBuff, so it always stays at its base value.
			foreach(E_SkinPropertyType skinPropertyType in this.skinPropertyTypes)
			{
				switch(skinPropertyType)
				{
					case E_SkinPropertyType.ChanceHeartBuff_15:

						if(chipType == E_ChipType.HeartBuff)
							result = 0.15f;
						break;

					case E_SkinPropertyType.ChanceOctopusBuff_15:

						if(chipType == E_ChipType.OctopusBuff)
							result = 0.15f;
						break;

					case E_SkinPropertyType.ChanceParrotBuff_15:

						if(chipType == E_ChipType.ParrotBuff)
							result = 0.15f;
						break;

					case E_SkinPropertyType.ChanceSpyglassBuff_15:

						if(chipType == E_ChipType.SpyglassBuff)
							result = 0.15f;
						break;

					case E_SkinPropertyType.ChanceHeartBuff_20:

						if(chipType == E_ChipType.HeartBuff)
							result = 0.2f;
						break;

					case E_SkinPropertyType.ChanceOctopusBuff_20:

						if(chipType == E_ChipType.OctopusBuff)
							result = 0.2f;
						break;

					case E_SkinPropertyType.ChanceParrotBuff_20:

						if(chipType == E_ChipType.ParrotBuff)
							result = 0.2f;
						break;

					case E_SkinPropertyType.ChanceSpyglassBuff_20:

						if(chipType == E_ChipType.SpyglassBuff)
							result = 0.2f;
						break;

					case E_SkinPropertyType.ChanceHeartBuff_30:

						if(chipType == E_ChipType.HeartBuff)
							result = 0.3f;
						break;

					case E_SkinPropertyType.ChanceOctopusBuff_30:

						if(chipType == E_ChipType.OctopusBuff)
							result = 0.3f;
						break;

					case E_SkinPropertyType.ChanceParrotBuff_30:

						if(chipType == E_ChipType.ParrotBuff)
							result = 0.3f;
						break;

					case E_SkinPropertyType.ChanceSpyglassBuff_30:

						if(chipType == E_ChipType.SpyglassBuff)
							result = 0.3f;
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Heart buff hit points start at 30 and each add property stacks, including duplicates:
		/// HeartBuffAdd_15 plus HeartBuffAdd_20 gives 65, and two HeartBuffAdd_15 entries give 60.
		/// </summary>
		public int GetBuffHeartHp()
		{
			int result = 30;

			foreach(E_SkinPropertyType skinPropertyType in this.skinPropertyTypes)
			{
				switch(skinPropertyType)
				{
					case E_SkinPropertyType.HeartBuffAdd_15:

						result += 15;
						break;

					case E_SkinPropertyType.HeartBuffAdd_20 :

						result += 20;
						break;
				}
			}

			return result;
		}
	}
}

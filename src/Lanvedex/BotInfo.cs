/*
 * Holds the fixed stats of a computer-controlled opponent: ship, skin and level, attack and
 * defense bounds, and a buff chance. All of them are set once by the constructor and are read-only
 * afterwards.
 */
namespace Lanvedex
{
	public class BotInfo
	{
		public int ShipTypeId { get; private set; }
		public int SkinTypeId { get; private set; }
		public int ShipLevel { get; private set; }
		public int AttackMin { get; private set; }
		public int AttackMax { get; private set; }
		public int DefenseMin { get; private set; }
		public int DefenseMax { get; private set; }
		public float BuffChance { get; private set; }

		/// <summary>
		/// Stores each argument as given; nothing checks that a minimum is not above its maximum or
		/// that the chance lies in any range.
		/// </summary>
		public BotInfo(int shipTypeId, int skinTypeId, int shipLevel, int attackMin, int attackMax, int defenseMin, int defenseMax, float buffChance)
		{
			ShipTypeId = shipTypeId;
			SkinTypeId = skinTypeId;
			ShipLevel = shipLevel;
			AttackMin = attackMin;
			AttackMax = attackMax;
			DefenseMin = defenseMin;
			DefenseMax = defenseMax;
			BuffChance = buffChance;
		}

		public override string ToString()
		{
			return string.Format("[BotInfo] ShipTypeId: {0}, SkinTypeId: {1}, ShipLevel: {2}, AttackMin: {3}, AttackMax: {4}, DefenseMin: {5}, DefenseMax: {6}, BuffChance: {7}", ShipTypeId, SkinTypeId, ShipLevel, AttackMin, AttackMax, DefenseMin, DefenseMax, BuffChance);
		}
	}
}

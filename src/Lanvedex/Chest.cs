/*
 * Counts the chests of one type, exposed as Key by that type's id.
 */
namespace Lanvedex
{
	public class Chest
	{
		private ChestType chestType;

		public int Key => chestType.Id;
		public int Count { get; private set; }

		public Chest(ChestType chestType, int count)
		{
			this.chestType = chestType;
			this.Count = count;
		}

		/// <summary>
		/// Negative values lower the count.
		/// </summary>
		public void ChangeCount(int value)
		{
			Count += value;
		}
	}
}

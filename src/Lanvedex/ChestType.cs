/*
 * Wraps an integer id, fixed at construction, that identifies a chest type.
 */
namespace Lanvedex
{
	public class ChestType
	{
		public int Id { get; private set; }

		public ChestType(int id)
		{
			Id = id;
		}
	}
}

/*
 * Links a reward item to a game event and the points needed to earn it; all values are fixed at
 * construction.
 */
namespace Lanvedex
{
	public class GameEventReward
	{
		public int Id { get; private set; }
		public int GameEventId { get; private set; }
		public int NeedPoints { get; private set; }
		public ReceivedItem ReceivedItem { get; private set; }

		public GameEventReward(int id, int gameEventId, int needPoints, ReceivedItem receivedItem)
		{
			Id = id;
			GameEventId = gameEventId;
			NeedPoints = needPoints;
			ReceivedItem = receivedItem;
		}

		/// <summary>
		/// The text includes the event id alongside the reward fields.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[GameEvent] Id: {0}, GameEventId: {1}, NeedPoints: {2}, ReceivedItem: {3}", Id, GameEventId, NeedPoints, ReceivedItem);
		}
	}
}

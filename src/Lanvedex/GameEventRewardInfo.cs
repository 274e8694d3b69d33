/*
 * Pairs a reward id with the points needed for it and the item given, without naming a game event;
 * all values are set once by the constructor.
 */
namespace Lanvedex
{
	public class GameEventRewardInfo
	{
		public int Id { get; private set; }
		public int NeedPoints { get; private set; }
		public ReceivedItem ReceivedItem { get; private set; }

		public GameEventRewardInfo(int id, int needPoints, ReceivedItem receivedItem)
		{
			Id = id;
			NeedPoints = needPoints;
			ReceivedItem = receivedItem;
		}

		public override string ToString()
		{
			return string.Format("[GameEventRewardInfo] Id: {0}, NeedPoints: {1}, ReceivedItem: {2}", Id, NeedPoints, ReceivedItem);
		}
	}
}

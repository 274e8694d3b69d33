/*
 * Describes one playable stage of a game event: reward points, difficulty, gold price to continue
 * and the bot faced. It also carries a status that starts as Play.
 */
namespace Lanvedex
{
	public class GameEventItem
	{
		public int Id { get; private set; }
		public int GameEventId { get; private set; }
		public int RewardPoints { get; private set; }
		public int Difficulty { get; private set; }
		public int PriceContinueGold { get; private set; }
		public BotInfo BotInfo { get; private set; }
		public E_GameEventItemStatus Status { get; private set; }

		public GameEventItem(int id, int gameEventId, int rewardPoints, int difficulty, int priceContinueGold, BotInfo botInfo)
		{
			Id = id;
			GameEventId = gameEventId;
			RewardPoints = rewardPoints;
			Difficulty = difficulty;
			PriceContinueGold = priceContinueGold;
			BotInfo = botInfo;
			Status = E_GameEventItemStatus.Play;
		}

		/// <summary>
		/// This is the only way Status changes after construction, and any value is accepted.
		/// </summary>
		public void SetStatus(E_GameEventItemStatus status)
		{
			Status = status;
		}

		/// <summary>
		/// Status is left out of this text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[GameEventItem] Id: {0}, GameEventId: {1}, RewardPoints: {2}, Difficulty: {3}, PriceContinueGold: {4}, BotInfo: {5}", Id, GameEventId, RewardPoints, Difficulty, PriceContinueGold, BotInfo);
		}
	}
}

/*
 * Holds the state of one match. It starts as Started, and each SetMatchRoundResult call overwrites
 * the status, silver reward and both players' round results with the latest round. The derived
 * properties read MatchStatus and MatchType, so their values change as results arrive.
 */
namespace Lanvedex
{
	public class Match
	{
		public E_MatchType MatchType { get; private set; }
		public int Id { get; private set; }
		public E_MatchStatus MatchStatus { get; private set; }
		public PlayerInfo PlayerInfo { get; private set; }
		public PlayerInfo OpponentInfo { get; private set; }
		public BotInfo BotInfo { get; private set; }
		public PlayerRoundResult PlayerRoundResult { get; private set; }
		public PlayerRoundResult OpponentRoundResult { get; private set; }
		public int RewardSilver { get; private set; }
		public bool IsDoubleReward { get; set; }
		/// <summary>
		/// False for Disconnection and Cheater. Those two statuses also count as ended in IsEnd,
		/// along with Ended.
		/// </summary>
		public bool IsAnimationBattle {
			get { return MatchStatus != E_MatchStatus.Disconnection && MatchStatus != E_MatchStatus.Cheater; }
		}
		public bool IsEnd
		{
			get { return MatchStatus == E_MatchStatus.Ended || MatchStatus == E_MatchStatus.Disconnection || MatchStatus == E_MatchStatus.Cheater; }
		}
		/// <summary>
		/// Uses the same condition as IsDailyQuestEnabled: true only for PVP and Match3Event.
		/// </summary>
		public bool IsBoostSpent
		{
			get { return MatchType == E_MatchType.PVP || MatchType == E_MatchType.Match3Event; }
        }
		public bool IsDailyQuestEnabled
		{
			get { return MatchType == E_MatchType.PVP || MatchType == E_MatchType.Match3Event; }
        }

		/// <summary>
		/// BotInfo defaults to null. The reward and round results keep their default values until
		/// the first round result arrives.
		/// </summary>
		public Match(E_MatchType matchType, int id, PlayerInfo playerInfo, PlayerInfo opponentInfo, BotInfo botInfo = null) {
			MatchType = matchType;
			Id = id;
			PlayerInfo = playerInfo;
			OpponentInfo = opponentInfo;
			BotInfo = botInfo;
			MatchStatus = E_MatchStatus.Started;
		}

		public void SetMatchRoundResult(MatchRoundResult matchRoundResult)
		{
			MatchStatus = matchRoundResult.MatchStatus;
			RewardSilver = matchRoundResult.RewardSilver;
			PlayerRoundResult = matchRoundResult.PlayerRoundResult;
			OpponentRoundResult = matchRoundResult.OpponentRoundResult;
		}

		/// <summary>
		/// IsDoubleReward is not included in the output.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Match] \nMatchType: {0} \nId: {1} \nMatchStatus: {2} \nPlayerInfo: {3} \nOpponentInfo: {4} \nBotInfo: {5} \nPlayerRoundResult: {6} \nOpponentRoundResult: {7} \nRewardSilver: {8}", MatchType, Id, MatchStatus, PlayerInfo, OpponentInfo, BotInfo, PlayerRoundResult, OpponentRoundResult, RewardSilver);
		}
	}
}

/*
 * Bundles one round's outcome for both sides with the match status and the silver reward, all
 * fixed when constructed and exposed read-only.
 */
namespace Lanvedex
{
	public class MatchRoundResult
	{
		public PlayerRoundResult PlayerRoundResult { get; private set; }
		public PlayerRoundResult OpponentRoundResult { get; private set; }
		public E_MatchStatus MatchStatus { get; private set; }
		public int RewardSilver { get; private set; }

		public MatchRoundResult(PlayerRoundResult playerRoundResult, PlayerRoundResult opponentRoundResult, E_MatchStatus matchStatus, int rewardSilver)
		{
			PlayerRoundResult = playerRoundResult;
			OpponentRoundResult = opponentRoundResult;
			MatchStatus = matchStatus;
			RewardSilver = rewardSilver;
		}
	}
}

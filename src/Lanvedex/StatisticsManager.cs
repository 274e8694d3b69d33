using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Player's match counters, kept in PlayerPrefs.
    /// </summary>
    public class StatisticsManager : SingletonMonoBehaviour<StatisticsManager>
    {
        public int MatchesWon
        {
            get { return PlayerPrefs.GetInt("matches_won", 0); }
        }

        public int MatchesLost
        {
            get { return PlayerPrefs.GetInt("matches_lost", 0); }
        }

        /// <summary>
        /// Counts the result of a finished match (a draw counts neither way).
        /// </summary>
        public void AddMatchResult(E_PlayerStatus playerStatus)
        {
            if (playerStatus == E_PlayerStatus.Won)
            {
                PlayerPrefs.SetInt("matches_won", MatchesWon + 1);
            }
            else if (playerStatus == E_PlayerStatus.Lost)
            {
                PlayerPrefs.SetInt("matches_lost", MatchesLost + 1);
            }

            PlayerPrefs.Save();
        }
    }
}

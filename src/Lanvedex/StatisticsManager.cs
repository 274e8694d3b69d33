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
    }
}

/*
 * Converts a total star count into a ladder rank, where rank 25 is the lowest and rank 1 the
 * highest, and each step needs between 2 and 5 stars. Legend players skip that conversion and
 * carry a leaderboard place instead.
 */
using UnityEngine;

namespace Lanvedex
{
	public class Rank {

        /// <summary>
        /// Ranks 25 to 21 hold 2 stars each, 20 to 16 hold 3, 15 to 11 hold 4 and 10 to 1 hold 5.
        /// That gives 10 + 15 + 20 + 50 = 95, which equals RANK_STARS_MAX.
        /// </summary>
        private const int RANK_NUMBER_MAX = 25;
        private const int RANK_STARS_MAX = 95;

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public bool IsLegend {get; private set;}
        public int Place {get; private set;}
        public int TotalStars {get; private set;}
        public int RankNumber {get; private set;}
        public int StarsInRank {get; private set;}
        public int StarsMaxInRank {get; private set;}


		// -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
		public Rank(bool isLegend, int totalStars, int place) {
            IsLegend = isLegend;
            TotalStars = totalStars;

            // A legend rank ignores the given stars and pins TotalStars at the cap; RankNumber,
            // StarsInRank and StarsMaxInRank stay 0.
            if (IsLegend) {
                Place = place;
                TotalStars = RANK_STARS_MAX;
                return;
            }

            int starsInRank = 0;
            int starsMaxInRank = 0;

            // Capping at 95 keeps the lookup inside rank 1. Zero stars maps to rank 25 with
            // StarsInRank 0, and a negative count also lands in rank 25 with a negative
            // StarsInRank.
            if (totalStars > RANK_STARS_MAX) {
                TotalStars = RANK_STARS_MAX;
            }

            RankNumber = GetRankNumber(TotalStars, ref starsInRank, ref starsMaxInRank);
            StarsInRank = starsInRank;
            StarsMaxInRank = starsMaxInRank;
        }

        private int GetRankNumber(int totalStars, ref int starsInRank, ref int starsMaxInRank) {
            
            int starsMaxInRankSum = 0;

            // Walks from rank 25 upward and adds each rank's capacity; the first rank whose
            // running sum reaches totalStars is the result. For 12 stars the sums run 2, 4, 6, 8,
            // 10, then 13 at rank 20, so StarsInRank = 3 - (13 - 12) = 2 of 3.
            for (int i = RANK_NUMBER_MAX; i > 0; i--) {
                starsMaxInRank = GetStarsMaxInRank(i);
                starsMaxInRankSum += starsMaxInRank;
                if (totalStars <= starsMaxInRankSum) {
                    starsInRank = starsMaxInRank - (starsMaxInRankSum - totalStars);
                    return i;
                }
            }

            // Only reached when totalStars is above 95, which the constructor's cap prevents.
            Debug.LogWarning("GetRank value out of range");

            return 0;
        }

        private int GetStarsMaxInRank(int rankNumber) {
            if (rankNumber >= 21) {
                return 2;
            } else if (rankNumber >= 16) {
                return 3;
            } else if (rankNumber >= 11) {
                return 4;
            } else if (rankNumber >= 1) {
                return 5;
            }

            Debug.LogWarning("GetStarsMaxInRank value out of range");

            return 0;
		}

        public override string ToString() {
            return string.Format("[Rank] IsLegend: {0}, Place: {1}, TotalStars: {2}, RankNumber: {3}, StarsInRank: {4}, StarsMaxInRank: {5}", IsLegend, Place, TotalStars, RankNumber, StarsInRank, StarsMaxInRank);
        }
    }
}

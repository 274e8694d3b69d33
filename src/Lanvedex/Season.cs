/*
 * Ties a season id to the player's Rank in it and to its end time. CheckEnded compares EndDate
 * with TimeManager's NetworkDateTime using strict greater-than, so the season still counts as
 * running at the exact end instant. DateTime comparison looks only at ticks and ignores Kind, so
 * both values need the same time basis.
 */
using System;

namespace Lanvedex
{
    public class Season {

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public Rank Rank {get; private set;}
        public DateTime EndDate {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public Season(int id, Rank rank, DateTime endDate) {
            Id = id;
            Rank = rank;
            EndDate = endDate;
        }

        public bool CheckEnded() {
            return TimeManager.Instance.NetworkDateTime > EndDate;
        }
    }
}

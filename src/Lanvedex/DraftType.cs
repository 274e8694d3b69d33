/*
 * Immutable definition of one kind of draft: its id and its gold buy and sell prices, set once in
 * the constructor. Every Draft of that kind reads them from here.
 */
using UnityEngine;

namespace Lanvedex
{
    public class DraftType {

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public int PriceBuyGold {get; private set;}
        public int PriceSellGold {get; private set;}

        public override string ToString() {
            // Used for logging; prints each stored value in declared order.
            return string.Format("[DraftType] Id: {0}, PriceBuyGold: {1}, PriceSellGold: {2}", Id, PriceBuyGold, PriceSellGold);
        }

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public DraftType(int id, int priceBuyGold, int priceSellGold) {
            Id = id;
            PriceBuyGold = priceBuyGold;
            PriceSellGold = priceSellGold;

        }
    }
}

/*
 * Pairs a shared DraftType definition with the count of that draft the player holds. The id and
 * gold prices are read through the type on each access and never copied, while Count is the only
 * value that changes after construction.
 */
namespace Lanvedex
{
	public class Draft {

        // -------------------------------------------------------------------------------
        // Fields
        // -------------------------------------------------------------------------------
        private DraftType draftType;

        // -------------------------------------------------------------------------------
        // Properties
        // -------------------------------------------------------------------------------
        public int TypeId 
        {
            // Each of these getters dereferences draftType, so a null type passed to the
            // constructor only fails here, as a NullReferenceException.
            get { return draftType.Id; }
        }
        public int PriceBuyGold 
        {
            get { return draftType.PriceBuyGold; }
        }
        public int PriceSellGold 
        {
            get { return draftType.PriceSellGold; }
        }
        public int Count {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public Draft(DraftType type, int count) {
            draftType = type;
            Count = count;
        }

        // -------------------------------------------------------------------------------
        // Methods
        // -------------------------------------------------------------------------------
        public void ChangeCount(int value) {
            // Adds a signed delta with no clamping: Count 3 followed by ChangeCount(-5) leaves
            // Count at -2.
            Count += value;
        }

        public override string ToString() {
            return string.Format("[Draft] TypeId: {0}, PriceBuyGold: {1}, PriceSellGold: {2}, Count: {3}", TypeId, PriceBuyGold, PriceSellGold, Count);
        }
    }
}

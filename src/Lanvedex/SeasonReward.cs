/*
 * Pairs a Season with the ReceivedItem array awarded for it, plus a ToString for logging.
 */
namespace Lanvedex
{
    public class SeasonReward {
        
        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public Season Season {get; private set;}
        public ReceivedItem[] ReceivedItems {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public SeasonReward(Season season, ReceivedItem[] receivedItems) {
            Season = season;
            ReceivedItems = receivedItems;
        }

        public override string ToString() {
            string receivedItemsValue = "";
            // Each item is appended through its own ToString, followed by a space, and a null
            // array would throw here. Season has no ToString override, so it prints as its type
            // name.
            foreach (ReceivedItem receivedItem in ReceivedItems) {
                receivedItemsValue += receivedItem + " ";
            }
            return string.Format("[SeasonReward] Season: {0}, ReceivedItems: {1}", Season, receivedItemsValue);
        }
    }
}

/*
 * Describes one store offer: App Store and Google Play product ids, a numeric price with its
 * currency, a discount, consumability, a purchase limit, group and sort keys, and the items it
 * grants. Amount counts purchases so far; Buy raises it and Available compares it with AmountMax.
 * DisplayPrice can be overridden with a formatted string through SetDisplayPrice, and otherwise
 * falls back to the numeric Price.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Lanvedex
{

    public class Product {

        /// <summary>
        /// Backing field for DisplayPrice; it stays null until SetDisplayPrice is called.
        /// </summary>
        private string displayPrice;

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public string AppStoreProductId {get; private set;}
        public string GooglePlayProductId {get; private set;}
        public float Price {get; private set;}
        public string DisplayPrice {
            get {
                // A null or empty override means no formatted price was supplied, so the float is
                // shown through Price.ToString(), which uses the current culture's number format.
                if (string.IsNullOrEmpty(displayPrice)) {
                    return Price.ToString();
                }
                return displayPrice;
            }
            private set {
                displayPrice = value;
            }
        }
        public E_CurrencyType CurrencyType {get; private set;}
        public float Discount {get; private set;}
        public bool IsConsumable {get; private set;}
        public int Amount {get; private set;}
        public int AmountMax {get; private set;}
        public int Group {get; private set;}
        public int Sort {get; private set;}
        public ReceivedItem[] ReceivedItems {get; private set;}

        public bool Available {
            get {
                // An AmountMax of 0 means unlimited. Otherwise the offer stays available while
                // Amount is below the cap: with AmountMax 3, Amount 2 is available and Amount 3 is
                // not.
                return AmountMax == 0 || Amount < AmountMax;
            }
        }

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public Product(
            int id,
            string appStoreProductId,
            string googlePlayProductId,
            float price,
            E_CurrencyType currencyType,
            float discount,
            bool isConsumable,
            int amount,
            int amountMax,
            int group,
            int sort,
            ReceivedItem[] receivedItems) {

            Id = id;
            AppStoreProductId = appStoreProductId;
            GooglePlayProductId = googlePlayProductId;
            Price = price;
            CurrencyType = currencyType;
            Discount = discount;
            IsConsumable = isConsumable;
            Amount = amount;
            AmountMax = amountMax;
            Group = group;
            Sort = sort;
            ReceivedItems = receivedItems;
        }

        public void Buy(int count) {
            // Adds count to Amount without comparing against AmountMax.
            Amount += count;
        }

        /// <summary>
        /// Passing null or an empty string makes DisplayPrice fall back to the numeric Price again.
        /// </summary>
        public void SetDisplayPrice(string value) {
            DisplayPrice = value;
        }

        public override string ToString() {

            // ReceivedItems must be non-null here. An empty array joins to an empty string, and
            // several items are separated by " | ".
            string[] receivedItemsStrings = new string[ReceivedItems.Length];

            for (int i = 0; i < ReceivedItems.Length; i++) {
                receivedItemsStrings[i] = ReceivedItems[i].ToString();
            }

            return string.Format(
                "[Product] " +
                "Id: {0}, " +
                "AppStoreProductId: {1}, " +
                "GooglePlayProductId: {2}, " +
                "Price: {3}, " +
                "DisplayPrice: {4}, " +
                "CurrencyType: {5}, " +
                "Discount: {6}, " +
                "IsConsumable: {7}, " + 
                "Amount: {8}, " + 
                "AmountMax: {9}, " +
                "Group: {10}, " + 
                "Sort: {11}, " + 
                "Available: {12}, " +
                "ReceivedItems: {13}",
                Id, 
                AppStoreProductId, 
                GooglePlayProductId,
                Price, 
                DisplayPrice,
                CurrencyType, 
                Discount, 
                IsConsumable,
                Amount, 
                AmountMax,
                Group,
                Sort,
                Available,
                string.Join(" | ", receivedItemsStrings));
        }
    }
}

/*
 * Maps store group and product ids to assets and text. Group icons and per-product sprites come
 * from the bundle store_items/group_<groupId>. The currency icon is loaded from Resources through
 * the received-item type the currency converts to, and names, aliases and descriptions come from
 * Localization keys.
 */
using UnityEngine;

namespace Lanvedex
{
    public static class ProductResources {
        
        // -------------------------------------------------------------------------------
        // Constants
        // -------------------------------------------------------------------------------
        private const string BUNDLE_NAME = "store_items/group_";
        // -------------------------------------------------------------------------------
        // Static Methods
        // -------------------------------------------------------------------------------
        public static Sprite GetGroupSprite(int groupId) {
            return SingletonMonoBehaviour<BundleManager>.Instance.
                GetAsset<Sprite>(BUNDLE_NAME + groupId, "GroupIcon");
        }

        public static Sprite GetSprite(int groupId, int productId) {
            // A product's sprite lives in its group's bundle, so both ids are needed: product 12
            // in group 3 loads StoreItem_12 from store_items/group_3.
            return SingletonMonoBehaviour<BundleManager>.Instance.
                GetAsset<Sprite>(BUNDLE_NAME + groupId, "StoreItem_" + productId);
        }

        public static Sprite GetPriceIconSprite(E_CurrencyType currencyType) {
            // Currency icons reuse the received-item icons, indexed by the integer value of the
            // E_ReceivedItemType that the currency maps to.
            return Resources.Load<Sprite>("ReceivedItemIcons/ReceivedItemIcon_" + (int)currencyType.ToReceivedItemType());
        }

        public static string GetGroupName(int groupId) {
            return Localization.Instance.Get("product_group_name_" + groupId);
        }

        public static string GetGroupDescriprion(int groupId) {
            return Localization.Instance.Get("product_group_desc_" + groupId);
        }

        public static string GetName(int productId) {
            return Localization.Instance.Get("product_name_" + productId);
        }

        public static string GetAlias(int productId) {
            return Localization.Instance.Get("product_alias_" + productId);
        }
    }
}

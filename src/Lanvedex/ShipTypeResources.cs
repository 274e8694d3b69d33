/*
 * Looks up a ship type's bundle assets and localized names. ShipData and the Outline sprite come
 * from the bundle ship_types/ship_type_<id>, and names are built from Localization keys,
 * optionally combined with a level and a skin.
 */
using UnityEngine;

namespace Lanvedex
{
    public static class ShipTypeResources {
        // -------------------------------------------------------------------------------
        // Constants
        // -------------------------------------------------------------------------------
        private const string BUNDLE_NAME = "ship_types/ship_type_";

        // -------------------------------------------------------------------------------
        // Static Methods
        // -------------------------------------------------------------------------------
        public static ShipData GetShipData(int shipTypeId) {
            return SingletonMonoBehaviour<BundleManager>.Instance.
                GetAsset<ShipData>(BUNDLE_NAME + shipTypeId, "ShipData");
        }

        public static Sprite GetOutlineSprite(int shipTypeId) {
            return SingletonMonoBehaviour<BundleManager>.Instance.
                GetAsset<Sprite>(BUNDLE_NAME + shipTypeId, "Outline");
        }

        public static string GetName(int shipTypeId) {
            return Localization.Instance.Get("ship_type_name_" + shipTypeId);
        }

        public static string GetName(int shipTypeId, int shipLevel) {
            // The type name is localized first, then passed with the level into the
            // ship_name_level template.
            return Localization.Instance.
                Get("ship_name_level", Localization.Instance.Get("ship_type_name_" + shipTypeId), shipLevel);
        }

        public static string GetName(int shipTypeId, int shipLevel, int skinTypeId) {
            return
                Localization.Instance.Get(
                    "ship_name_lvl_skin", 
                    Localization.Instance.Get("ship_type_name_" + shipTypeId), 
                    shipLevel, 
                    ColorUtility.ToHtmlStringRGB(SkinType.SkinRarityColors[DataManager.Instance.SkinTypes[skinTypeId].Rarity]), 
                    Localization.Instance.Get("skin_type_name_" + skinTypeId));
        }
    }
}

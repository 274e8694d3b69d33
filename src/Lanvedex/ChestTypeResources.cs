/*
 * Fetches a chest type's sprite, config, item sprites and localized name by type id. Assets come
 * from a per-type bundle, named by the prefix plus the id, through the BundleManager singleton;
 * the name comes from Localization.
 */
using UnityEngine;
namespace Lanvedex
{
    public static class ChestTypeResources
    {
        /// <summary>
        /// Example: id 3 gives the bundle chest_types/chest_type_3.
        /// </summary>
        private const string BUNDLE_NAME = "chest_types/chest_type_";
        private const int CHEST_TYPE_ITEM_COINT = 5;

        public static Sprite GetSprite(int chestTypeId)
        {
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Sprite>(BUNDLE_NAME + chestTypeId, "Chest");
        }
        public static ChestConfig GetChestConfig(int chestTypeId)
        {
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<ChestConfig>(BUNDLE_NAME + chestTypeId, "ChestConfig");
        }
        public static Sprite[] GetItemSprites(int chestTypeId)
        {
            // Fills CHEST_TYPE_ITEM_COINT slots with the assets Chest_0 through Chest_4 from the
            // type's bundle.
            Sprite[] sprites = new Sprite[CHEST_TYPE_ITEM_COINT];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Sprite>(BUNDLE_NAME + chestTypeId, "Chest_" + i);
            }
            return sprites;
        }
        public static string GetName(int chestTypeId)
        {
            return Singleton<Localization>.Instance.Get("chest_type_name_" + chestTypeId);
        }
    }
}

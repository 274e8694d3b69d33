/*
 * Turns a ReceivedItem into what the UI shows for it: the player's current holding from
 * DataManager, an icon sprite and a localized name. Each method switches on the item type.
 * Currencies and boosts share generic lookups keyed by the enum's integer value, while chests,
 * drafts and skins delegate to their type-specific resource helpers using TypeId. Types not
 * handled in a switch log a warning and return 0 or null.
 */
using UnityEngine;

namespace Lanvedex
{
    public static class ReceivedItemResources {

        // -------------------------------------------------------------------------------
        // Static Methods
        // -------------------------------------------------------------------------------
        public static int GetCurrentValue(ReceivedItem receivedItem) {
            // Currencies and boosts are single counters, so TypeId is ignored for them. Skin has
            // no case in this switch and falls to default, returning 0.
            switch (receivedItem.Type) {
                case E_ReceivedItemType.Silver:
                    return DataManager.Instance.Silver;
                case E_ReceivedItemType.Gold:
                    return DataManager.Instance.Gold;
                case E_ReceivedItemType.Wood:
                    return DataManager.Instance.Wood;
                case E_ReceivedItemType.Cotton:
                    return DataManager.Instance.Cotton;
                case E_ReceivedItemType.Iron:
                    return DataManager.Instance.Iron;
                case E_ReceivedItemType.Chest:
                    // An id not found in ChestTypes logs a warning and yields 0 before Chests is
                    // indexed.
                    if (!DataManager.Instance.ChestTypes.ContainsKey(receivedItem.TypeId)) {
                        Debug.LogWarning("Does not exist ChestType id: " + receivedItem.TypeId);
                        return 0;
                    }
                    return DataManager.Instance.Chests[receivedItem.TypeId].Count;
                case E_ReceivedItemType.Draft:
                    // Drafts is both checked and indexed by TypeId, so a draft the player does not
                    // hold reads as 0 instead of reaching the indexer.
                    if (!DataManager.Instance.Drafts.ContainsKey(receivedItem.TypeId)) {
                        Debug.LogWarning("Does not exist Draft typeId: " + receivedItem.TypeId);
                        return 0;
                    }
                    return DataManager.Instance.Drafts[receivedItem.TypeId].Count;
                case E_ReceivedItemType.CatchBoost:
                    return DataManager.Instance.CatchBoost;
                case E_ReceivedItemType.CleanBoost:
                    return DataManager.Instance.CleanBoost;
                case E_ReceivedItemType.ShuffleBoost:
                    return DataManager.Instance.ShuffleBoost;
                case E_ReceivedItemType.HintBoost:
                    return DataManager.Instance.HintBoost;
                default:
                    Debug.LogWarning("Need to add processing for E_ReceivedItemType." + receivedItem.Type);
                    return 0;
            }
        }

        public static Sprite GetSprite(ReceivedItem receivedItem) {
            switch (receivedItem.Type) {

                case E_ReceivedItemType.Silver:
                case E_ReceivedItemType.Gold:
                case E_ReceivedItemType.Wood:
                case E_ReceivedItemType.Cotton:
                case E_ReceivedItemType.Iron:
                case E_ReceivedItemType.CatchBoost:
                case E_ReceivedItemType.CleanBoost:
                case E_ReceivedItemType.ShuffleBoost:
                case E_ReceivedItemType.HintBoost:
                    // The path uses the enum's numeric value: a type whose value is 2 would load
                    // ReceivedItemIcons/ReceivedItemIcon_2 from a Resources folder.
                    return Resources.Load<Sprite>("ReceivedItemIcons/ReceivedItemIcon_" + (int)receivedItem.Type);

                case E_ReceivedItemType.Chest:
                    return ChestTypeResources.GetSprite(receivedItem.TypeId);

                case E_ReceivedItemType.Draft:
                    return DraftTypeResources.GetSprite(receivedItem.TypeId);

                case E_ReceivedItemType.Skin:
                    // Skins use the small sprite variant, keyed by the skin type id rather than
                    // the skin instance.
                    return SkinTypeResources.GetSmallSprite(receivedItem.TypeId);

                default:
                    Debug.LogWarning("Need to add processing for E_ReceivedItemType." + receivedItem.Type);
                    return null;
            }
        }

        public static string GetName(ReceivedItem receivedItem) {
            switch (receivedItem.Type) {

                case E_ReceivedItemType.Silver:
                case E_ReceivedItemType.Gold:
                case E_ReceivedItemType.Wood:
                case E_ReceivedItemType.Cotton:
                case E_ReceivedItemType.Iron:
                case E_ReceivedItemType.CatchBoost:
                case E_ReceivedItemType.CleanBoost:
                case E_ReceivedItemType.ShuffleBoost:
                case E_ReceivedItemType.HintBoost:
                    // One key pattern covers every generic type: received_item_name_ followed by
                    // the enum number.
                    return Localization.Instance.Get("received_item_name_" + (int)receivedItem.Type);

                case E_ReceivedItemType.Chest:
                    return ChestTypeResources.GetName(receivedItem.TypeId);

                case E_ReceivedItemType.Draft:
                    return DraftTypeResources.GetName(receivedItem.TypeId);

                case E_ReceivedItemType.Skin:
                    // The Skin entry's localized text is fetched with the skin type's own
                    // localized name passed as an extra argument, so that name is placed inside
                    // the generic skin text.
                    return Localization.Instance.Get("received_item_name_" + (int)receivedItem.Type, SkinTypeResources.GetName(receivedItem.TypeId));

                default:
                    Debug.LogWarning("Need to add processing for E_ReceivedItemType." + receivedItem.Type);
                    return null;
            }
        }
    }
}

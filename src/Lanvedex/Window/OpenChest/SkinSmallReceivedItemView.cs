/*
 * Compact skin reward view. It uses the same SkinType lookup, overlay rule, icon, rarity-colored
 * name and ship name as the large skin view. It has no rarity label, property list or voice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class SkinSmallReceivedItemView : BaseSmallReceivedItemView
    {
        [SerializeField]
        private GameObject overlayGO;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text skinNameText;
        [SerializeField]
        private Text shipNameText;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            // Requires a SkinReceivedItem; as yields null for any other type, and TypeId is read
            // from the result on the next line.
            var skinReceivedItem = receivedItem as SkinReceivedItem;
            var skinType = Singleton<DataManager>.Instance.SkinTypes[skinReceivedItem.TypeId];

            overlayGO.SetActive(skinType.Rarity == E_SkinRarity.LegendaryUltraRare);
            iconImage.sprite = SkinTypeResources.GetSmallSprite(skinType.Id);
            iconImage.SetNativeSize();
            skinNameText.text = SkinTypeResources.GetNameQuotes(skinType.Id);
            skinNameText.color = SkinType.SkinRarityColors[skinType.Rarity];
            shipNameText.text = ShipTypeResources.GetName(skinType.ShipTypeId);
        }
    }
}

/*
 * Large reward view for a skin. Init looks up the SkinType from DataManager and shows its icon,
 * names, rarity and up to propertyTexts.Length properties. StartAnimation announces every rarity
 * except Normal by voice, then ends at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class SkinReceivedItemView : BaseReceivedItemView
    {
        [SerializeField]
        private GameObject overlayGO;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text skinNameText;
        [SerializeField]
        private Text shipNameText;
        [SerializeField]
        private Text rarityText;

        [SerializeField]
        private Text[] propertyTexts;

        /// <summary>
        /// Kept from Init because StartAnimation reads its rarity, so Init must run first.
        /// </summary>
        private SkinType skinType;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            // The item must be a SkinReceivedItem; as yields null for any other type, and TypeId
            // is read from the result on the next line.
            var skinReceivedItem = receivedItem as SkinReceivedItem;
            skinType = Singleton<DataManager>.Instance.SkinTypes[skinReceivedItem.TypeId];

            // The overlay appears only for LegendaryUltraRare skins.
            overlayGO.SetActive(skinType.Rarity == E_SkinRarity.LegendaryUltraRare);
            iconImage.sprite = SkinTypeResources.GetSmallSprite(skinType.Id);
            iconImage.SetNativeSize();
            skinNameText.text = SkinTypeResources.GetNameQuotes(skinType.Id);
            // The skin name and the rarity label share the rarity's color from SkinRarityColors.
            skinNameText.color = SkinType.SkinRarityColors[skinType.Rarity];
            rarityText.text = SkinTypeResources.GetRarityName(skinType.Rarity);
            rarityText.color = SkinType.SkinRarityColors[skinType.Rarity];
            shipNameText.text = ShipTypeResources.GetName(skinType.ShipTypeId);

            // Text slots beyond the item's property count are hidden, and properties beyond the
            // slot count are not shown; for example, three slots and two properties show slots 0
            // and 1 and hide slot 2.
            for (int i = 0; i < propertyTexts.Length; i++)
            {
                if (i < skinReceivedItem.PropertyTypes.Length)
                {
                    propertyTexts[i].gameObject.SetActive(true);
                    propertyTexts[i].text = SkinPropertyResources.GetSkinPropertyName(skinReceivedItem.PropertyTypes[i]);
                    propertyTexts[i].color = SkinPropertyResources.GetSkinPropertyColor(skinReceivedItem.PropertyTypes[i]);
                }
                else
                {
                    propertyTexts[i].gameObject.SetActive(false);
                }
            }
        }

        public override void StartAnimation()
        {
            base.StartAnimation();

            // Normal skins get no voice; others play a clip chosen by the rarity's integer value
            // and the language, and EndAnimation runs right after.
            if (skinType.Rarity != E_SkinRarity.Normal)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayVoice(
                    LocalizationResources.GetAudioClip($"SkinRarity_{(int)skinType.Rarity}", AppSettings.Language));
            }

            EndAnimation();
        }
    }
}

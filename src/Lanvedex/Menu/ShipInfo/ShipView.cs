/*
 * Shows a ship's big skin image, a legendary overlay and the player's draft count for that ship.
 * SetShip stores the ship, and both UpdateData and the null-skin branch of SetSkin read it, so
 * SetShip has to run before either of them.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.ShipInfo
{
    public class ShipView : MonoBehaviour
    {
        [SerializeField]
        private GameObject overlayGO;
        [SerializeField]
        private Image shipImage;
        [SerializeField]
        private Image draftImage;
        [SerializeField]
        private Text draftCountText;

        private Ship ship;


        public void SetShip(Ship ship)
        {
            this.ship = ship;
            // Unbuilt ships go through SetSkin(null), which falls back to the default skin type.
            if (ship.IsCreated) SetSkin(ship.CurrSkin);
            else SetSkin(null);

            draftImage.sprite = DraftTypeResources.GetSprite(ship.Key);
            UpdateData();
        }

        public void UpdateData()
        {
            // The draft count is looked up by DraftTypeId, while the draft sprite above is looked
            // up by ship.Key.
            draftCountText.text = Localization.Instance.Get("ship_draft_count", DataManager.Instance.Drafts[ship.DraftTypeId].Count);
        }

        public void SetSkin(Skin skin)
        {
            if (skin == null) 
            {
                shipImage.sprite = SkinTypeResources.GetBigSprite(ship.DefaultSkinTypeId);
                overlayGO.SetActive(false);
            }
            else 
            {
                shipImage.sprite = SkinTypeResources.GetBigSprite(skin.TypeId);
                // The overlay appears only for LegendaryUltraRare skins.
                overlayGO.SetActive(skin.Rarity == E_SkinRarity.LegendaryUltraRare);
            }

            shipImage.SetNativeSize();
        }
    }
}

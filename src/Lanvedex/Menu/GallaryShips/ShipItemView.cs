/*
 * Shows one ship card in a gallery and reports clicks by key. Init only stores the key and ship,
 * so UpdateData must run afterwards to draw the card. UpdateData picks one of three looks: a built
 * ship that is the current ship, a built ship that is not, or an unbuilt ship shown as an outline.
 * Start adds the button listeners, and each handler plays a click sound and then raises its action
 * with the stored key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.GallaryShips
{
    public class ShipItemView : MonoBehaviour
    {
        public Action<int> onSelectButtonClicked;
        public Action<int> onInfoButtonClicked;

        [SerializeField]
        private UI.ShipNameView shipNameView;
        [SerializeField]
        private GameObject newIconGO;
        [SerializeField]
        private GameObject shineGO;
        [SerializeField]
        private GameObject shadowGO;
        [SerializeField]
        private GameObject chackGO;
        [SerializeField]
        private Image shipImage;
        [SerializeField]
        private Button selectButton;
        [SerializeField]
        private Button infoButton;

        /// <summary>
        /// Full opacity is used for the current ship and for unbuilt outlines. Built ships that are
        /// not current are drawn at 70% alpha.
        /// </summary>
        private Color withoutTransparentColor = new Color(1, 1, 1, 1);
        private Color transparentColor = new Color(1, 1, 1, 0.7f);
        private int key;
        private Ship ship;


        private void Start()
        {
            selectButton.onClick.AddListener(selectButton_OnClick);
            infoButton.onClick.AddListener(infoButton_OnClick);
        }

        public void Init(int key, Ship ship)
        {
            this.key = key;
            this.ship = ship;
        }

        public void UpdateData()
        {
            // The new badge depends only on ContainsNewSkin, whatever state the ship is in.
            newIconGO.SetActive(ship.ContainsNewSkin());
            if (ship.IsCreated)
            {
                shipImage.sprite = SkinTypeResources.GetBigSprite(ship.CurrSkin.TypeId);
                // Compares against DataManager's current ship at call time, so the highlight
                // changes only when UpdateData runs again after the current ship changes.
                if (ship.Key == DataManager.Instance.CurrShip.Key)
                {
                    shipNameView.SetText(ShipTypeResources.GetName(ship.Key, ship.Level), true);
                    shineGO.SetActive(true);
                    shadowGO.SetActive(true);
                    chackGO.SetActive(true);
                    shipImage.color = withoutTransparentColor;
                    // The ship already in use gets no select button.
                    selectButton.gameObject.SetActive(false);
                }
                else
                {
                    shipNameView.SetText(ShipTypeResources.GetName(ship.Key, ship.Level), false);
                    shineGO.SetActive(false);
                    shadowGO.SetActive(true);
                    chackGO.SetActive(false);
                    shipImage.color = transparentColor;
                    selectButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // Unbuilt ships get their name without a level, the outline sprite, no shadow and
                // no select button.
                shipNameView.SetText(ShipTypeResources.GetName(ship.Key), false);
                shineGO.SetActive(false);
                shadowGO.SetActive(false);
                chackGO.SetActive(false);
                shipImage.sprite = ShipTypeResources.GetOutlineSprite(ship.Key);
                shipImage.color = withoutTransparentColor;
                selectButton.gameObject.SetActive(false);
            }
            // Runs after either branch has set the sprite, so the image takes the pixel size of
            // whichever sprite was chosen.
            shipImage.SetNativeSize();
        }


        private void selectButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            onSelectButtonClicked?.Invoke(key);
        }

        private void infoButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click2");

            onInfoButtonClicked?.Invoke(key);
        }
    }
}

/*
 * Shows one store product as a clickable tile. Init stores the key and product, sets the icon and
 * name, and shows either the donate price label or the in-game price label with its currency icon.
 * It then calls UpdateData, which can be called again later to recheck the button against the
 * player's current silver or gold. A click plays a sound and hands Key to the handler set in
 * onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.Store
{
    public class ProductItemView : MonoBehaviour
    {
        /// <summary>
        /// Set by the caller in Init and handed back through onClick, so the handler can tell which
        /// tile was pressed.
        /// </summary>
        public int Key { get; private set; }

        /// <summary>
        /// Assigned by the owner; while it is null, a click only plays the sound.
        /// </summary>
        public Action<int> onClick;

        [SerializeField]
        protected Image iconImage = default;

        [SerializeField]
        private Text nameText = default;

        [SerializeField]
        private Button button = default;

        [Space()]

        [SerializeField]
        private Text donatePriceText = default;

        [SerializeField]
        private Text priceText = default;

        [SerializeField]
        private Image priceImage = default;

        /// <summary>
        /// Kept from Init so that UpdateData and subclasses can read it, so Init has to run before
        /// UpdateData.
        /// </summary>
        protected Product product;

        private void Start()
        {
            // The listener is added in Start, once per instance, rather than in Init, which may
            // run more than once.
            button.onClick.AddListener(buyButton_onClick);
        }

        public virtual void Init(int key, Product product)
        {
            Key = key;
            this.product = product;

            iconImage.sprite = ProductResources.GetSprite(product.Group, product.Id);
            nameText.text = ProductResources.GetName(product.Id);
            // Only one of the two price labels is visible at a time, and the currency icon is set
            // only for non-donate prices.
            if (product.CurrencyType == E_CurrencyType.Donate)
            {
                donatePriceText.gameObject.SetActive(true);
                donatePriceText.text = product.DisplayPrice;

                priceText.gameObject.SetActive(false);
            }
            else
            {
                donatePriceText.gameObject.SetActive(false);

                priceText.gameObject.SetActive(true);
                priceText.text = product.DisplayPrice;

                priceImage.sprite = ProductResources.GetPriceIconSprite(product.CurrencyType);
                // Resizes the icon to the size of the sprite just assigned.
                priceImage.SetNativeSize();
            }

            UpdateData();
        }

        public virtual void UpdateData()
        {
            // A product that is no longer available is disabled, and its visible price label shows
            // the purchased text instead of a price.
            if (product.Available)
            {
                switch (product.CurrencyType)
                {
                    // Donate prices are not checked against any balance, so the button stays
                    // enabled.
                    case E_CurrencyType.Donate:
                        button.interactable = true;
                        break;
                    case E_CurrencyType.Silver:
                        // A price equal to the balance counts as affordable. At price 100, holding
                        // 100 silver enables the button with white text; holding 99 disables it
                        // and turns the text red. Currency types outside these cases leave the
                        // button unchanged.
                        if (product.Price <= Singleton<DataManager>.Instance.Silver)
                        {
                            button.interactable = true;
                            priceText.color = Color.white;
                        }
                        else
                        {
                            button.interactable = false;
                            priceText.color = Color.red;
                        }
                        break;
                    case E_CurrencyType.Gold:
                        if (product.Price <= Singleton<DataManager>.Instance.Gold)
                        {
                            button.interactable = true;
                            priceText.color = Color.white;
                        }
                        else
                        {
                            button.interactable = false;
                            priceText.color = Color.red;
                        }
                        break;
                }
            }
            else
            {
                button.interactable = false;
                if (product.CurrencyType == E_CurrencyType.Donate)
                {
                    donatePriceText.text = Singleton<Localization>.Instance.Get("store_product_purchased");
                }
                else
                {
                    priceText.text = Singleton<Localization>.Instance.Get("store_product_purchased");
                }
            }
        }

        #region Callback
        private void buyButton_onClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
            onClick?.Invoke(Key);
        }
        #endregion
    }
}

/*
 * Lets the player pick how many units of a product to buy. Show(Product) stores the product, fills
 * the title and item view from its first received item, and derives the maximum count from the
 * gold or silver balance. The plus and minus buttons step Count through SetCount, which clamps it
 * and refreshes button visibility and the total price. The buy button raises onBuyButtonClicked,
 * and Hide clears that event, so callers subscribe again after each Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.Window.Reward;

namespace Lanvedex.Window
{
    public class SelectCountWindow : Window
    {
        [SerializeField] private Text titleText;
        [SerializeField] private ReceivedItemView receivedItemView;
        [SerializeField] private Button removeButton;
        [SerializeField] private Button addButton;
        [SerializeField] private Text countText;
        [SerializeField] private Button buyButton;
        [SerializeField] private Text buyButtonText;

        private Product product;
        private int countMin;
        private int countMax;

        public int Count
        {
            get;
            private set;
        }

        public event Action onBuyButtonClicked;

        protected override void Start()
        {
            base.Start();

            removeButton.onClick.AddListener(removeButton_OnClick);
            addButton.onClick.AddListener(addButton_OnClick);
            buyButton.onClick.AddListener(buyButton_OnClick);
        }

        /// <summary>
        /// The parameterless Show only logs an error and never opens the window, so callers must
        /// pass a product.
        /// </summary>
        public override void Show(bool animation = true)
        {
            Debug.LogError("Use another Show");
        }

        public void Show(Product product, bool animation = true)
        {
            base.Show(animation);

            this.product = product;

            if (product.CurrencyType != E_CurrencyType.Silver)
            {
                Debug.LogWarning("Need to add processing");
            }

            titleText.text = Localization.Instance.Get("window_select_count_title_" + (int)product.ReceivedItems[0].Type);
            receivedItemView.Init(product.ReceivedItems[0]);
            countMin = 1;
            // Integer division floors the result: a balance of 250 at price 100 gives countMax 2.
            countMax = (product.CurrencyType == E_CurrencyType.Gold ? DataManager.Instance.Gold : DataManager.Instance.Silver) / (int)product.Price;
            SetCount(countMin);
        }

        public override void Hide(bool animation = true)
        {
            // Dropping subscribers here keeps handlers from one opening from firing on the next.
            onBuyButtonClicked = null;

            base.Hide(animation);
        }

        private void SetCount(int value)
        {
            // Max is applied after Min, so when countMax is 0 (balance below price) Count still
            // becomes countMin, 1.
            Count = Math.Max(Math.Min(value, countMax), countMin);

            removeButton.gameObject.SetActive(Count > countMin);
            addButton.gameObject.SetActive(Count < countMax);
            countText.text = "" + Count;
            buyButtonText.text = "" + Count * (int)product.Price;
        }

        private void removeButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            // Stepping below countMin is clamped back by SetCount.
            SetCount(--Count);
        }

        private void addButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            SetCount(++Count);
        }

        private void buyButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            if (onBuyButtonClicked != null)
            {
                onBuyButtonClicked();
            }
        }
    }
}

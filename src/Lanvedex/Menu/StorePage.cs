/*
 * Shows the product store as a row of group tabs above a scrolling list of products for the
 * selected group. Init sorts the products from DataManager into groups and builds one tab per
 * group, and Show then selects the remembered group. SelectGroup rebuilds the product list from
 * pooled views each time a tab is clicked. Clicking a product either buys it at once, asks for a
 * quantity, or asks for confirmation, depending on its currency and the player's balance. A
 * completed purchase is recorded in DataManager and the visible views are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.UI;
using Lanvedex.Window;

namespace Lanvedex.Menu
{
    public class StorePage : Page
    {
        /// <summary>
        /// Group 1 uses the special tab button and the special product item view. Its tab is the
        /// serialized special button itself, not a clone.
        /// </summary>
        private const int SPECIAL_GROUP_KEY = 1;

        [SerializeField]
        private Store.SpecialStoreTabButton specialStoreTabButtonPrefab = default;

        [SerializeField]
        private Store.StoreTabButton storeTabButtonPrefab = default;

        [SerializeField]
        private Store.SpecialProductItemView specialProductItemViewPrefab = default;

        [SerializeField]
        private Store.ProductItemView productItemViewPrefab = default;

        [Space()]

        [SerializeField]
        private Text groupDescText = default;

        [SerializeField]
        private ScrollRect tabsScrollRect = default;

        [SerializeField]
        private ScrollRect productsScrollRect = default;

        /// <summary>
        /// Stays -1 until Init finds the first product with a nonzero group. It is never changed by
        /// tab clicks, so Show reopens that first group.
        /// </summary>
        private int selectGroupKey = -1;

        /// <summary>
        /// Maps group to a map of product key to product. Group 0 is left out.
        /// </summary>
        private Dictionary<int, Dictionary<int, Product>> productGroup = new Dictionary<int, Dictionary<int, Product>>();

        private Dictionary<int, Store.StoreTabButton> storeTabButtons = new Dictionary<int, Store.StoreTabButton>();
        /// <summary>
        /// Holds the views now in the product list, keyed by product key. SelectGroup returns them
        /// to the pool before it builds the next group.
        /// </summary>
        private Dictionary<int, Store.ProductItemView> productItemViews = new Dictionary<int, Store.ProductItemView>();

        public override bool IsShowTopBar => true;

        public override void Init()
        {
            base.Init();

            foreach (var info in Singleton<DataManager>.Instance.Products)
            {
                if (info.Value.Group == 0) continue;
                if (!productGroup.ContainsKey(info.Value.Group))
                    productGroup.Add(info.Value.Group, new Dictionary<int, Product>());
                productGroup[info.Value.Group].Add(info.Key, info.Value);

                // The first nonzero group met while enumerating Products becomes the default
                // selection.
                if (selectGroupKey < 0)
                {
                    selectGroupKey = info.Value.Group;
                }
            }

            // The special button stays hidden unless the loop below meets group 1.
            specialStoreTabButtonPrefab.gameObject.SetActive(false);
            foreach (var info in productGroup)
            {
                // Other groups clone the tab template into the tab strip's content, so tab order
                // follows productGroup's enumeration.
                var tabButton = info.Key == SPECIAL_GROUP_KEY ?
                    specialStoreTabButtonPrefab :
                    Instantiate(storeTabButtonPrefab, tabsScrollRect.content);

                tabButton.gameObject.SetActive(true);

                tabButton.onClick = StoreTabButton_OnClick;
                tabButton.Init(info.Key, ProductResources.GetGroupSprite(info.Key));
                storeTabButtons.Add(info.Key, tabButton);
            }
            // The template is destroyed once cloning is done, so no more tabs can be cloned from
            // it afterwards.
            Destroy(storeTabButtonPrefab.gameObject);

            // Forces layout now, so the tabs' anchoredPosition values are settled before
            // SelectGroup uses them to center the chosen tab.
            Canvas.ForceUpdateCanvases();
        }

        public override void Show()
        {
            base.Show();

            // With no products, selectGroupKey is still -1 and productGroup has no such key.
            // Skipping SelectGroup here avoids indexing productGroup with it.
            if (Singleton<DataManager>.Instance.Products.Count == 0)
            {
                groupDescText.gameObject.SetActive(false);
                return;
            }

            SelectGroup(selectGroupKey);
        }

        private void SelectGroup(int key)
        {
            groupDescText.text = ProductResources.GetGroupDescriprion(key);

            foreach (var info in storeTabButtons)
            {
                if (info.Key == key)
                {
                    info.Value.IsChecked = true;
                    // Scrolls the tab strip so the chosen tab sits in the middle of the viewport,
                    // using the content width, the viewport width and the tab's x position.
                    tabsScrollRect.horizontalNormalizedPosition = SystemExtensions.GetCenterHorizontalNormalizedPosition(tabsScrollRect.content.rect.width, tabsScrollRect.viewport.rect.width, ((RectTransform)info.Value.transform).anchoredPosition.x);
                }
                else
                {
                    info.Value.IsChecked = false;
                }
            }

            foreach (var info in productItemViews)
            {
                ObjectPool.Recycle(info.Value.gameObject);
            }
            productItemViews.Clear();

            foreach (var info in productGroup[key])
            {
                // Views come from ObjectPool rather than being created fresh, and the special
                // group gets the special view prefab.
                var view = ObjectPool.Spawn(key == SPECIAL_GROUP_KEY ? specialProductItemViewPrefab : productItemViewPrefab, productsScrollRect.content);
                view.transform.localScale = Vector3.one;
                view.onClick = productItemView_OnClick;
                view.Init(info.Key, info.Value);
                productItemViews.Add(info.Key, view);
            }

            // A vertical normalized position of 1 is the top of a ScrollRect, so each newly
            // selected group starts scrolled up.
            productsScrollRect.verticalNormalizedPosition = 1f;
        }

        private void UpdateSelectGroup()
        {
            foreach (var info in productItemViews)
            {
                // Refreshes the views in place after a purchase, without rebuilding the list.
                info.Value.UpdateData();
            }
        }

        private void BuyProduct(Product product, int count)
        {
            // Returns without any message while the purchase handler is not initialized.
            if (!SingletonMonoBehaviour<PurchaseHandler>.Instance.IsInitialized())
                return;

            // The balance and the view refresh change only inside the completion callback, so
            // nothing changes until the handler reports back.
            SingletonMonoBehaviour<ProductPurchaseHander>.Instance.PurchaseProduct(product, count, (value) =>
            {
                Singleton<DataManager>.Instance.BuyProduct(product, count);
                UpdateSelectGroup();
            });
        }

        #region Callback
        private void StoreTabButton_OnClick(int key)
        {
            SelectGroup(key);
        }

        private void productItemView_OnClick(int key)
        {
            var product = Singleton<DataManager>.Instance.Products[key];
            // Donate products buy one unit straight away. Otherwise the Gold or Silver balance is
            // divided by the price. For example, 300 / 100 = 3 > 1 opens the quantity window,
            // while a balance equal to the price gives 1, so it falls through to a plain
            // confirmation for one unit.
            if (product.CurrencyType == E_CurrencyType.Donate)
                BuyProduct(product, 1);
            else if ((product.CurrencyType == E_CurrencyType.Gold ? Singleton<DataManager>.Instance.Gold : Singleton<DataManager>.Instance.Silver) / (int)product.Price > 1)
            {
                var selectCountWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<SelectCountWindow>();
                // Close only hides the window. Buy hides it with false and then buys the chosen
                // count.
                selectCountWindow.onCloseButtonClicked += () => { selectCountWindow.Hide(true); };
                selectCountWindow.onBuyButtonClicked += () => {
                    selectCountWindow.Hide(false);
                    BuyProduct(product, selectCountWindow.Count);
                };
                selectCountWindow.Show(product, true);
            }
            else
            {
                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onCloseButtonClicked += () => { messageWindow.Hide(true); };
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide(false);
                    BuyProduct(product, 1);
                };
                // The product name is looked up through a localization key built from the product
                // Id, and it is shown with DisplayPrice.
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_confirm_title"), Singleton<Localization>.Instance.Get("window_confirm_buy_inside_product", Singleton<Localization>.Instance.Get($"product_name_{product.Id}"), product.DisplayPrice), true);
            }
        }
        #endregion
    }
}

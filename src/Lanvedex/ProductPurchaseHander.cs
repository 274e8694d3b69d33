using System;
using UnityEngine;
using Lanvedex.Window;

namespace Lanvedex
{
    /// <summary>
    /// Покупка продукта магазина. Продукты за серебро и золото оплачивает сам клиент (DataManager.BuyProduct в onPurchased),
    /// продукты за реальные деньги - только после оплаты через PurchaseHandler.
    /// </summary>
    public class ProductPurchaseHander : SingletonMonoBehaviour<ProductPurchaseHander>
    {
        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Купить продукт.
        /// </summary>
        /// <param name="product"> Продукт. </param>
        /// <param name="count"> Количество. </param>
        /// <param name="onPurchased"> Вызывается только при успешной покупке. </param>
        public void PurchaseProduct(Product product, int count, Action<Product> onPurchased)
        {
            if (product.CurrencyType != E_CurrencyType.Donate)
            {
                onPurchased(product);
                return;
            }

            if (!PurchaseHandler.Instance.IsInitialized())
            {
                ShowError("error_init_purchase");
                return;
            }

            LoadingWindow loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();

            PurchaseHandler.Instance.BuyProductID(product.Id.ToString(), (isPurchased) =>
            {
                loadingWindow.Hide();

                if (isPurchased)
                    onPurchased(product);
                else
                    ShowError("error_purchase_failed");
            });
        }

        private void ShowError(string messageKey)
        {
            ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
            errorWindow.onCloseButtonClicked += () =>
            {
                errorWindow.Hide();
            };
            errorWindow.Show(Localization.Instance.Get("window_error_title"), Localization.Instance.Get(messageKey));
        }
    }
}

using System;
using System.Collections;
using UnityEngine;
using Lanvedex.Network;
using Lanvedex.Window;

namespace Lanvedex
{
    /// <summary>
    /// Покупка продукта магазина через сервер (он списывает серебро/золото и выдаёт товар; DataManager.BuyProduct в onPurchased),
    /// продукты за реальные деньги - только после оплаты через PurchaseHandler, с её транзакцией как чеком.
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
                StartCoroutine(SendingBuyProduct(product, count, null, onPurchased));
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
                    StartCoroutine(SendingBuyProduct(product, count, PurchaseHandler.Instance.GetProduct(product.Id.ToString()).transactionID, onPurchased));
                else
                    ShowError("error_purchase_failed");
            });
        }

        private IEnumerator SendingBuyProduct(Product product, int count, string receipt, Action<Product> onPurchased)
        {
            LoadingWindow loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();

            Request request = NetworkController.Instance.BuyProduct(product.Id, count, receipt);
            while (!request.IsDone)
                yield return null;

            loadingWindow.Hide();

            if (request.IsError)
            {
                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () =>
                {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage);
                yield break;
            }

            onPurchased(product);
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

using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Lanvedex
{
    /// <summary>
    /// Покупки за реальные деньги (Unity IAP).
    /// </summary>
    public class PurchaseHandler : SingletonMonoBehaviour<PurchaseHandler>, IStoreListener
    {
        private IStoreController storeController;

        private string purchaseProductId;
        private Action<bool> onPurchased;

        public static event Action onInitialized;
        public static event Action onInitializeFailed;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        public void InitializePurchasing(ConfigurationBuilder builder)
        {
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return storeController != null;
        }

        public UnityEngine.Purchasing.Product GetProduct(string productId)
        {
            return storeController.products.WithID(productId);
        }

        /// <summary>
        /// Купить продукт. callback(true) только когда магазин подтвердил оплату.
        /// </summary>
        /// <param name="productId"> Id продукта, под которым он добавлен в ConfigurationBuilder. </param>
        /// <param name="callback"> Результат покупки. </param>
        public void BuyProductID(string productId, Action<bool> callback)
        {
            UnityEngine.Purchasing.Product product = IsInitialized() ? GetProduct(productId) : null;

            if (product == null || !product.availableToPurchase)
            {
                callback(false);
                return;
            }

            purchaseProductId = productId;
            onPurchased = callback;
            storeController.InitiatePurchase(product);
        }

        private void EndPurchase(string productId, bool isPurchased)
        {
            if (onPurchased == null || productId != purchaseProductId)
                return;

            Action<bool> callback = onPurchased;
            onPurchased = null;
            purchaseProductId = null;
            callback(isPurchased);
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;

            if (onInitialized != null)
                onInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Purchasing initialize failed: " + error);

            if (onInitializeFailed != null)
                onInitializeFailed();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            EndPurchase(args.purchasedProduct.definition.id, true);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            Debug.LogWarning("Purchase failed: " + failureReason);
            EndPurchase(purchaseProductId, false);
        }

        #endregion
    }
}

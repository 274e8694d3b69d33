/*
 * Extends the store tile with an alias label and a remaining-amount label. Both Init and
 * UpdateData run the base logic first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.Store
{
    public class SpecialProductItemView : ProductItemView
    {
        [SerializeField]
        private Text aliasText = default;

        [SerializeField]
        private Text availableText = default;

        public override void Init(int key, Product product)
        {
            base.Init(key, product);

            // Runs after base.Init has set the sprite, so the icon takes that sprite's own size.
            iconImage.SetNativeSize();
            aliasText.text = ProductResources.GetAlias(product.Id);
        }

        public override void UpdateData()
        {
            base.UpdateData();

            // The count shows only for limited products that are still available. An AmountMax of
            // 0 or less hides it, and so does an unavailable product.
            if (product.AmountMax > 0 && product.Available)
            {
                availableText.gameObject.SetActive(true);
                availableText.text = Singleton<Localization>.Instance.Get("store_product_available", product.Amount, product.AmountMax);
            }
            else
            {
                availableText.gameObject.SetActive(false);
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex
{
    /// <summary>
    /// Утилита для получения ресурсов типов скинов.
    /// </summary>
    public static class SkinTypeResources
    {
        /// <summary>
        /// Each skin type has its own bundle, so id 12 gives "skin_types/skin_type_12".
        /// </summary>
        private const string BUNDLE_NAME = "skin_types/skin_type_";

        /// <summary>
        /// Получить текстуру типа скина.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Текстура типа скина. </returns>
        public static Texture2D GetTexture(int skinTypeId)
        {
            // This texture and the sprite from GetSprite share the asset name "Skin" and differ
            // only in the requested type.
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Texture2D>(BUNDLE_NAME + skinTypeId, "Skin");
        }

        /// <summary>
        /// Получить текстуру типа скина для 30% хп.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Текстура типа скина. </returns>
        public static Texture2D Get30Texture(int skinTypeId)
        {
            // Damaged-look variant for 30% hit points. "Skin_70" is the one for 70%, and both live
            // in the same per-skin bundle.
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Texture2D>(BUNDLE_NAME + skinTypeId, "Skin_30");
        }

        /// <summary>
        /// Получить текстуру типа скина для 70% хп.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Текстура типа скина. </returns>
        public static Texture2D Get70Texture(int skinTypeId)
        {
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Texture2D>(BUNDLE_NAME + skinTypeId, "Skin_70");
        }

        /// <summary>
        /// Получить спрайт типа скина.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Спрайт типа скина. </returns>
        public static Sprite GetSprite(int skinTypeId)
        {
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Sprite>(BUNDLE_NAME + skinTypeId, "Skin");
        }

        /// <summary>
        /// Получить спрайт типа скина в ячейке бокса.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Спрайт типа скина. </returns>
        public static Sprite GetSmallSprite(int skinTypeId)
        {
            // "SkinSmall" is the box-cell variant. Every sprite variant asked for here must exist
            // in each skin bundle.
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Sprite>(BUNDLE_NAME + skinTypeId, "SkinSmall");
        }

        /// <summary>
        /// Получить большой спрайт типа скина.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Спрайт типа скина. </returns>
        public static Sprite GetBigSprite(int skinTypeId)
        {
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<Sprite>(BUNDLE_NAME + skinTypeId, "SkinBig");
        }

        /// <summary>
        /// Получить имя типа скина игрового корабля.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Имя типа скина. </returns>
        public static string GetName(int skinTypeId)
        {
            // Name key by id, so id 12 gives "skin_type_name_12".
            return Singleton<Localization>.Instance.Get("skin_type_name_" + skinTypeId);
        }

        /// <summary>
        /// Получить имя типа скина игрового корабля с кавычками.
        /// </summary>
        /// <param name="skinTypeId"> Идентификатор типа скина. </param>
        /// <returns> Имя типа скина в кавычках. </returns>
        public static string GetNameQuotes(int skinTypeId)
        {
            // The name is fetched first and passed as the argument of the "quotes" entry, so the
            // quote marks come from localization, not from code.
            return Singleton<Localization>.Instance.Get("quotes", Singleton<Localization>.Instance.Get("skin_type_name_" + skinTypeId));
        }

        /// <summary>
        /// Получить текст редкости скина.
        /// </summary>
        /// <param name="skinRarity"> Редкость скина. </param>
        /// <returns> Текст редкости скина. </returns>
        public static string GetRarityName(E_SkinRarity skinRarity)
        {
            // The key uses the enum's numeric value, so reordering E_SkinRarity changes the shown
            // text.
            return Singleton<Localization>.Instance.Get("skin_rarity_" + (int)skinRarity);
        }
    }
}

/*
 * Maps each skin property type to one of six rarity tiers, then to a display color for that tier
 * and to a localized name. GetSkinPropertyColor passes the tier from the switch in
 * GetSkinPropertyRarity into a fixed color table. GetSkinPropertyName builds a localization key
 * from the numeric enum value. The color table is filled once, when the class is first used, and
 * nothing here modifies it. Without a loaded dictionary, names come back as their raw keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex
{
    /// <summary>
    /// Утилита для получения ресурсов свойств скинов.
    /// </summary>
    public static class SkinPropertyResources
    {
        /// <summary>
        /// Holds an entry for every tier from Rarity_0 to Rarity_5, which covers every value
        /// GetSkinPropertyRarity can return, so the lookup in GetSkinPropertyColor always finds a
        /// color. A new tier returned by the switch needs an entry here, or that lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<E_SkinPropertyRarity, Color> SkinPropertyRarityColors = new Dictionary<E_SkinPropertyRarity, Color>
        {
            { E_SkinPropertyRarity.Rarity_0, new Color(0.8274f, 0.9725f, 0.9803f, 1f) },
            { E_SkinPropertyRarity.Rarity_1, new Color(0.0156f, 0.549f, 1f, 1f) },
            { E_SkinPropertyRarity.Rarity_2, new Color(1f, 0.8549f, 0f, 1f) },
            { E_SkinPropertyRarity.Rarity_3, new Color(0.3254f, 0.9725f, 0f, 1f) },
            { E_SkinPropertyRarity.Rarity_4, new Color(0.8941f, 0.0509f, 0.9725f, 1f) },
            { E_SkinPropertyRarity.Rarity_5, new Color(1f, 0.4039f, 0f, 1f) }
        };

        /// <summary>
        /// Получить цвет редкости свойства скина.
        /// </summary>
        /// <returns>Цвет редкости свойства скина.</returns>
        public static Color GetSkinPropertyColor(E_SkinPropertyType skinPropertyType)
        {
            // Example: SilverAdd_3 resolves to Rarity_2 in the switch and then to the Rarity_2
            // entry of the color table.
            return SkinPropertyRarityColors[GetSkinPropertyRarity(skinPropertyType)];
        }

        /// <summary>
        /// Получить редкость свойства скина.
        /// </summary>
        /// <returns>Редкость свойства скина.</returns>
        public static E_SkinPropertyRarity GetSkinPropertyRarity(E_SkinPropertyType skinPropertyType)
        {
            // Several families step up one tier per suffix: SilverAdd_1 through SilverAdd_5 map to
            // Rarity_0 through Rarity_4, and each Collect4XAdd_1 and Collect4XAdd_2 map to
            // Rarity_0 and Rarity_1.
            switch (skinPropertyType)
            {
                case E_SkinPropertyType.SilverAdd_1:
                case E_SkinPropertyType.Collect4WheelsAdd_1:
                case E_SkinPropertyType.Collect4BombsAdd_1:
                case E_SkinPropertyType.Collect4BladesAdd_1:
                case E_SkinPropertyType.Collect4CannonsAdd_1:
                case E_SkinPropertyType.Collect4BarrelsAdd_1:
                case E_SkinPropertyType.Collect4RevolversAdd_1:
                case E_SkinPropertyType.Collect4ShieldsAdd_1:
                    return E_SkinPropertyRarity.Rarity_0;

                case E_SkinPropertyType.SilverAdd_2:
                case E_SkinPropertyType.Collect4WheelsAdd_2:
                case E_SkinPropertyType.Collect4BombsAdd_2:
                case E_SkinPropertyType.Collect4BladesAdd_2:
                case E_SkinPropertyType.Collect4CannonsAdd_2:
                case E_SkinPropertyType.Collect4BarrelsAdd_2:
                case E_SkinPropertyType.Collect4RevolversAdd_2:
                case E_SkinPropertyType.Collect4ShieldsAdd_2:
                case E_SkinPropertyType.HeartBuffAdd_15:
                // Chance buffs with the same number do not share a tier. ChanceParrotBuff_15 is
                // Rarity_1 while ChanceHeartBuff_15 is Rarity_2, and ChanceOctopusBuff_30 is
                // Rarity_2 while ChanceHeartBuff_30 is Rarity_3.
                case E_SkinPropertyType.ChanceOctopusBuff_15:
                case E_SkinPropertyType.ChanceParrotBuff_15:
                case E_SkinPropertyType.ChanceOctopusBuff_20:
                    return E_SkinPropertyRarity.Rarity_1;

                // The plain CollectXAdd_1 properties start at Rarity_2, two tiers above
                // Collect4XAdd_1; their CollectXAdd_2 versions are listed under Rarity_4.
                case E_SkinPropertyType.SilverAdd_3:
                case E_SkinPropertyType.CollectWheelsAdd_1:
                case E_SkinPropertyType.CollectBombsAdd_1:
                case E_SkinPropertyType.CollectBladesAdd_1:
                case E_SkinPropertyType.CollectCannonsAdd_1:
                case E_SkinPropertyType.CollectBarrelsAdd_1:
                case E_SkinPropertyType.CollectRevolversAdd_1:
                case E_SkinPropertyType.CollectShieldsAdd_1:
                case E_SkinPropertyType.HeartBuffAdd_20:
                case E_SkinPropertyType.ChanceHeartBuff_15:
                case E_SkinPropertyType.ChanceSpyglassBuff_15:
                case E_SkinPropertyType.ChanceHeartBuff_20:
                case E_SkinPropertyType.ChanceParrotBuff_20:
                case E_SkinPropertyType.ChanceSpyglassBuff_20:
                case E_SkinPropertyType.ChanceOctopusBuff_30:
                    return E_SkinPropertyRarity.Rarity_2;

                // Every two-item CollectXOrYAdd_1 pair is Rarity_3 except
                // CollectWheelsOrShieldsAdd_1, which is listed under Rarity_4.
                case E_SkinPropertyType.SilverAdd_4:
                case E_SkinPropertyType.CollectWheelsOrBombsAdd_1:
                case E_SkinPropertyType.CollectWheelsOrBladesAdd_1:
                case E_SkinPropertyType.CollectWheelsOrCannonsAdd_1:
                case E_SkinPropertyType.CollectWheelsOrBarrelsAdd_1:
                case E_SkinPropertyType.CollectWheelsOrRevolversAdd_1:
                case E_SkinPropertyType.CollectBombsOrBladesAdd_1:
                case E_SkinPropertyType.CollectBombsOrCannonsAdd_1:
                case E_SkinPropertyType.CollectBombsOrBarrelsAdd_1:
                case E_SkinPropertyType.CollectBombsOrRevolversAdd_1:
                case E_SkinPropertyType.CollectBombsOrShieldsAdd_1:
                case E_SkinPropertyType.CollectBladesOrCannonsAdd_1:
                case E_SkinPropertyType.CollectBladesOrBarrelsAdd_1:
                case E_SkinPropertyType.CollectBladesOrRevolversAdd_1:
                case E_SkinPropertyType.CollectBladesOrShieldsAdd_1:
                case E_SkinPropertyType.CollectCannonsOrBarrelsAdd_1:
                case E_SkinPropertyType.CollectCannonsOrRevolversAdd_1:
                case E_SkinPropertyType.CollectCannonsOrShieldsAdd_1:
                case E_SkinPropertyType.CollectBarrelsOrRevolversAdd_1:
                case E_SkinPropertyType.CollectBarrelsOrShieldsAdd_1:
                case E_SkinPropertyType.CollectRevolversOrShieldsAdd_1:
                case E_SkinPropertyType.Collect4ChipsAdd_1:
                case E_SkinPropertyType.ChanceHeartBuff_30:
                case E_SkinPropertyType.ChanceParrotBuff_30:
                case E_SkinPropertyType.ChanceSpyglassBuff_30:
                case E_SkinPropertyType.ShowHintAfterSec_2:
                    return E_SkinPropertyRarity.Rarity_3;

                case E_SkinPropertyType.SilverAdd_5:
                case E_SkinPropertyType.CollectWheelsOrShieldsAdd_1:
                case E_SkinPropertyType.Collect4ChipsAdd_2:
                case E_SkinPropertyType.ComboAdd_1:
                case E_SkinPropertyType.Combo5xAdd_2:
                case E_SkinPropertyType.ProtectionOctopusDebuff:
                case E_SkinPropertyType.CollectWheelsAdd_2:
                case E_SkinPropertyType.CollectBombsAdd_2:
                case E_SkinPropertyType.CollectBladesAdd_2:
                case E_SkinPropertyType.CollectCannonsAdd_2:
                case E_SkinPropertyType.CollectBarrelsAdd_2:
                case E_SkinPropertyType.CollectRevolversAdd_2:
                case E_SkinPropertyType.CollectShieldsAdd_2:
                    return E_SkinPropertyRarity.Rarity_4;

                // Rarity_5 holds the top of several families. Combo5xAdd_3 sits one tier above
                // Combo5xAdd_2, ShowHintAfterSec_1 two tiers above ShowHintAfterSec_2, and
                // ProtectionParrotDebuff one above ProtectionOctopusDebuff.
                case E_SkinPropertyType.Combo5xAdd_3:
                case E_SkinPropertyType.ShowHintAfterSec_1:
                case E_SkinPropertyType.ProtectionParrotDebuff:
                    return E_SkinPropertyRarity.Rarity_5;
            }

            // Any value not listed above, including an int cast to the enum that names no member,
            // lands here. A warning is logged and Rarity_0 is returned, so GetSkinPropertyColor
            // still gets a valid color.
            Debug.LogWarning("Need to add SkinPropertyRarity");
            return E_SkinPropertyRarity.Rarity_0;
        }

        /// <summary>
        /// Получить название свойства скина.
        /// </summary>
        /// <returns>Название свойства скина.</returns>
        public static string GetSkinPropertyName(E_SkinPropertyType skinPropertyType)
        {
            // The key uses the enum's integer value, not its name. A property whose value is 12
            // looks up "skin_property_type_12", and if the dictionary lacks it, Localization.Get
            // returns that key string itself.
            return Singleton<Localization>.Instance.Get("skin_property_type_" + (int)skinPropertyType);
        }
    }
}

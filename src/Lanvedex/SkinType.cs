using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Типо скинов игрового корабля.      
    /// </summary>
    public class SkinType
    {
        /// <summary>
        /// Display colour per skin rarity, read through the indexer by windows such as
        /// GameEventRewardWindow. Every E_SkinRarity value needs an entry. Legendary and
        /// LegendaryUltraRare share the same orange.
        /// </summary>
        public static Dictionary<E_SkinRarity, Color> SkinRarityColors = new Dictionary<E_SkinRarity, Color>
        {
            { E_SkinRarity.Normal, new Color(1, 1, 1, 1) },
            { E_SkinRarity.Rare, new Color(0.2313f, 0.6823f, 1, 1) },
            { E_SkinRarity.Epic, new Color(0.78f, 0.2f, 0.91f, 1) },
            { E_SkinRarity.Legendary, new Color(1f, 0.5176f, 0, 1) },
            { E_SkinRarity.LegendaryUltraRare, new Color(1f, 0.5176f, 0, 1f) }
        };

        /// <summary>
        /// Идентификатор типа скина игрового корабля.
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Редкость скина игрового корабля.
        /// </summary>
        public E_SkinRarity Rarity { get; private set; }
        /// <summary>
        /// Идентификатор группы скинов, к которой относится этот скин.
        /// </summary>
        public int Group { get; private set; }
        /// <summary>
        /// Идентификатор типа игрового корабля, к которому относится этот скин.
        /// </summary>
        public int ShipTypeId { get; private set; }
        /// <summary>
        /// Цена продажи скина в золоте.
        /// </summary>
        public int PriceSellGold { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id"> Идентификатор. </param>
        /// <param name="rarity"> Редкость. </param>
        /// <param name="group"> Идентификатор группы. </param>
        /// <param name="shipTypeId"> Идентификатор типа игрового корабля. </param>
        /// <param name="priceSellGold"> Цена продажи скина в золоте. </param>
        public SkinType(int id, E_SkinRarity rarity, int group, int shipTypeId, int priceSellGold)
        {
            // Values are set only here, because all setters are private and the instance cannot
            // change after construction.
            Id = id;
            Rarity = rarity;
            Group = group;
            ShipTypeId = shipTypeId;
            PriceSellGold = priceSellGold;
        }

        /// <summary>
        /// Вернуть строковое представление типа скина игрового корабля.
        /// </summary>
        /// <returns> Строковое представление. </returns>
        public override string ToString()
        {
            // Debug text, for example "[SkinType] Id: 5, Rarity: Rare, Group: 1, ShipTypeId: 2,
            // PriceSellGold: 100".
            return string.Format("[SkinType]" +
                " Id: {0}," +
                " Rarity: {1}," +
                " Group: {2}," +
                " ShipTypeId: {3}," +
                " PriceSellGold: {4}", Id, Rarity, Group, ShipTypeId, PriceSellGold);
        }
    }
}

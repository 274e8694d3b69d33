/*
 * An owned skin instance: its own id, its assigned property types, and rarity, ship type and sell
 * price read from its shared SkinType. The IsNew flag is kept in PlayerPrefs under
 * skin_is_new_<Id> rather than in the object. It therefore persists between sessions and is shared
 * by every Skin object with the same id.
 */
using UnityEngine;

namespace Lanvedex
{
	public class Skin {

        // -------------------------------------------------------------------------------
        // Private
        // -------------------------------------------------------------------------------
        private SkinType skinType;

        // -------------------------------------------------------------------------------
        // Public
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public E_SkinRarity Rarity {
            get { return skinType.Rarity; }
        }
        public int TypeId { 
            get { return skinType.Id; }
        }
        public int ShipTypeId { 
            get { return skinType.ShipTypeId; }
        }
        public int PriceSellGold { 
            get { return skinType.PriceSellGold; }
        }
        public E_SkinPropertyType[] PropertyTypes {get; private set;}

        public bool IsNew {
            get {
                // The default of 0 means a skin never marked reads as not new; setting true stores
                // 1 and false stores 0. PlayerPrefs writes reach disk on PlayerPrefs.Save or when
                // the application quits.
                return PlayerPrefs.GetInt("skin_is_new_" + Id, 0) == 1;
            }
            set {
                PlayerPrefs.SetInt("skin_is_new_" + Id, value ? 1 : 0);
            }
        }

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public Skin(int id, SkinType skinType, E_SkinPropertyType[] propertyTypes) {
            Id = id;
            this.skinType = skinType;
            PropertyTypes = propertyTypes;
        }
    }
}

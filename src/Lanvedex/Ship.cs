/*
 * Combines a static ShipType definition with an optional ShipInfo for the owned ship to give its
 * current stats, prices and skins. Until SetShipInfo supplies a ShipInfo the ship counts as not
 * created and reports level 1, so stats and prices can be previewed; Id and LevelUp need the
 * ShipInfo. Every level-dependent stat runs its ShipType base through one growth formula, and
 * upgrade costs scale the creation cost by level. Skins are kept in a dictionary keyed by skin id,
 * one of which can be set as current.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Lanvedex
{
    public class Ship {

        /// <summary>
        /// Nothing in this class reads this value, and Level is not capped here.
        /// </summary>
        public static int LEVEL_MAX = 15;

        // -------------------------------------------------------------------------------
        // Private Values
        // -------------------------------------------------------------------------------
        private ShipType shipType;
        private ShipInfo shipInfo;


        // -------------------------------------------------------------------------------
        // Properties
        // -------------------------------------------------------------------------------
        public int Key {
            // Key comes from the ship type, so it works before the ship is created, unlike Id.
            get {
                return shipType.Id;
            }
        }
        public bool IsCreated {
            get {
                return shipInfo != null;
            }
        }
        public int Id {
            get {
                // Requires IsCreated; with no ShipInfo this throws NullReferenceException.
                return shipInfo.Id;
            }
        }
        public int Level {
            get {
                // Uncreated ships report level 1, so the stat and upgrade-price getters show
                // values for level 1.
                if (!IsCreated) {
                    return 1;
                }
                return shipInfo.Level;
            }
        }
        public int Stars {
            get {
                return shipType.Stars;
            }
        }
        public int DefaultSkinTypeId {
            get {
                return shipType.DefaultSkinTypeId;
            }
        }
        public int DraftTypeId {
            get {
                return shipType.DraftTypeId;
            }
        }
        public int Hp {
            get {
                return GetHp(Level);
            }
        }
        public float AttackModifier {
            get {
                return GetAttackModifier(Level);
            }
        }
        public float DefenseModifier {
            get {
                return GetDefenseModifier(Level);
            }
        }
        public float Dodge {
            get {
                return GetDodge(Level);
            }
        }
        public int PriceCreateGold {
            get {
                return shipType.PriceCreateGold;
            }
        }
        public int PriceCreateWood {
            get {
                return shipType.PriceCreateWood;
            }
        }
        public int PriceCreateCotton {
            get {
                return shipType.PriceCreateCotton;
            }
        }
        public int PriceCreateIron {
            get {
                return shipType.PriceCreateIron;
            }
        }
        public int PriceCreateDraft {
            get {
                return shipType.PriceCreateDraft;
            }
        }
         
        public int PriceUpgradeGold {
            get {
                // The upgrade cost is based on the current level. With a gold creation cost of
                // 1000 at level 3, the result is floor(1000 * 3 * 0.1) = 300.
                return GetUpgradePrice(shipType.PriceCreateGold, Level);
            }
        }
        public int PriceUpgradeWood {
            get {
                return GetUpgradePrice(shipType.PriceCreateWood, Level);
            }
        }
        public int PriceUpgradeCotton {
            get {
                return GetUpgradePrice(shipType.PriceCreateCotton, Level);
            }
        }
        public int PriceUpgradeIron {
            get {
                return GetUpgradePrice(shipType.PriceCreateIron, Level);
            }
        }
        public int PriceUpgradeDraft {
            get {
                // The draft upgrade cost adds the full creation amount on top of the scaled part:
                // PriceCreateDraft 10 at level 3 gives 10 + floor(10 * 3 * 0.1) = 13.
                return shipType.PriceCreateDraft + GetUpgradePrice(shipType.PriceCreateDraft, Level);
            }
        }
        public Skin CurrSkin {get; private set;}
        public float ChanceUpgrade
        {
            get
            {
                // Thresholds are checked from highest to lowest so each level falls in exactly one
                // band. Level 12 misses 25, 20 and 15 and returns 0.65, while levels below 5 get
                // 1.
                if (Level >= 25)
                {
                    return 0.35f;
                }
                if (Level >= 20)
                {
                    return 0.45f;
                }
                if (Level >= 15)
                {
                    return 0.5f;
                }
                if(Level >= 10)
                {
                    return 0.65f;
                }
                if (Level >= 5)
                {
                    return 0.75f;
                }
                return 1;
            }
        }
        public Dictionary<int, Skin> Skins {get; private set;} = new Dictionary<int, Skin>();


        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public Ship(ShipType shipType) {
            this.shipType = shipType;
        }

        public void SetShipInfo(ShipInfo shipInfo) {
            // An existing ShipInfo only triggers a warning; the new one still replaces it.
            if (this.shipInfo != null) {
                Debug.LogWarning("SetShipInfo exists");
            }
            this.shipInfo = shipInfo;
        }

        
        public void LevelUp() {
        	// Levels the ShipInfo in place, so Level and every level-based getter change
        	// immediately; this requires SetShipInfo to have been called.
        	shipInfo.LevelUp();
        }

        public void SetCurrSkin(Skin skin) {
            SetCurrSkin(skin.Id);
        }

        public void SetCurrSkin(int skinId) {
            if (!Skins.ContainsKey(skinId)) {
                Debug.LogWarning($"Does not contain a key {skinId}");
            }
            CurrSkin = Skins[skinId];
        }

        public void AddSkin(Skin skin) {
            // Dictionary.Add throws ArgumentException if a skin with the same id was already
            // added, whereas RemoveSkin with an absent id does nothing.
            Skins.Add(skin.Id, skin);
        }

        public void RemoveSkin(Skin skin) {
            Skins.Remove(skin.Id);
        }

        public bool ContainsNewSkin() {
            if (Skins == null) {
                return false;
            }
            
            foreach (var kvp in Skins)
            {
                // IsNew reads PlayerPrefs for each skin, so this scans persisted flags and stops
                // at the first skin marked new.
                if (kvp.Value.IsNew) 
                {
                    return true;
                }
            }

            return false;
        }

        // -------------------------------------------------------------------------------
        // Methods
        // -------------------------------------------------------------------------------
        public int GetHp(int level) {
            // Hp rounds half away from zero: a scaled 100.5 becomes 101, where Math.Round's
            // default banker's rounding would give 100.
            return (int)Math.Round(GetStat(shipType.Hp, level), MidpointRounding.AwayFromZero);
        }

        public float GetAttackModifier(int level) {
            return GetStat(shipType.AttackModifier, level);
        }

        public float GetDefenseModifier(int level) {
            return GetStat(shipType.DefenseModifier, level);
        }

        public float GetDodge(int level) {
            return GetStat(shipType.Dodge, level);
        }

        private float GetStat(float baseStat, int level) {
            if (level <= 1) {
                return baseStat;
            }
            // Growth is base * (1 + (0.002 + 0.001 * level) * level). At level 10 the factor is 1
            // + 0.012 * 10 = 1.12, so a base Hp of 500 becomes 560. Level 1 and below return the
            // base unchanged.
            return baseStat + baseStat * (0.002f + 0.001f * level) * level;
        }

        private int GetUpgradePrice(int basePrice, int level) {
            return Mathf.FloorToInt(basePrice * level * 0.1f);
        }
    }
}

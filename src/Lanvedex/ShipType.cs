/*
 * Immutable definition of a ship kind shared by every Ship of that type. It holds the star tier,
 * base hit points and combat modifiers, a draft type id, a default skin type id, and creation
 * costs in gold, wood, cotton, iron and drafts. Ship treats these as level-1 values: it scales Hp,
 * AttackModifier, DefenseModifier and Dodge by level and derives upgrade prices from the creation
 * costs.
 */
namespace Lanvedex
{
    public class ShipType {
        
        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public int Stars {get; private set;}
        /// <summary>
        /// Hp is an int base; Ship scales it as a float and rounds it back to an int.
        /// </summary>
        public int Hp {get; private set;}

        public int DraftTypeId {get; private set;}
        public float AttackModifier {get; private set;}
        public float DefenseModifier {get; private set;}
        public float Dodge {get; private set;}
        public int DefaultSkinTypeId {get; private set;}

        public int PriceCreateGold {get; private set;}
        public int PriceCreateWood {get; private set;}
        public int PriceCreateCotton {get; private set;}
        public int PriceCreateIron {get; private set;}
        /// <summary>
        /// Ship adds this full amount to every draft upgrade price, on top of the level-scaled
        /// part.
        /// </summary>
        public int PriceCreateDraft {get; private set;}

		// -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
		public ShipType(
            int id, 
            int stars, 
            int hp, 
            int draftTypeId, 
            float attackModifier, 
            float defenseModifier, 
            float dodge,
            int defaultSkinTypeId,
            int priceCreateGold, 
            int priceCreateWood, 
            int priceCreateCotton, 
            int priceCreateIron, 
            int priceCreateDraft) {
            Id = id;
            Stars = stars;
            Hp = hp;
            DraftTypeId = draftTypeId;
            AttackModifier = attackModifier;
            DefenseModifier = defenseModifier;
            Dodge = dodge;
            DefaultSkinTypeId = defaultSkinTypeId;
            PriceCreateGold = priceCreateGold;
            PriceCreateWood = priceCreateWood;
            PriceCreateCotton = priceCreateCotton;
            PriceCreateIron = priceCreateIron;
            PriceCreateDraft = priceCreateDraft;
        }
    }
}

/*
 * A ReceivedItem for a single skin, always of type Skin with count 1. It also carries the concrete
 * skin id and that skin's property types.
 */
namespace Lanvedex
{

    public class SkinReceivedItem : ReceivedItem {

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public E_SkinPropertyType[] PropertyTypes {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public SkinReceivedItem(int typeId, int skinId, E_SkinPropertyType[] propertyTypes) : base(E_ReceivedItemType.Skin, typeId, 1) {
            Id = skinId;

            // A null list becomes an empty array, so PropertyTypes is never null and the Length
            // read in ToString cannot throw.
            if (propertyTypes != null) {
                PropertyTypes = propertyTypes;
            } else {
                PropertyTypes = new E_SkinPropertyType[0];
            }
        }

        public override string ToString() {
            // Prints only how many property types there are, not their values.
            return string.Format("[SkinReceivedItem] Type: {0}, TypeId: {1}, Count: {2}, Id: {3}, PropertyTypes: {4}", Type, TypeId, Count, Id, PropertyTypes.Length);
        }
    }
}

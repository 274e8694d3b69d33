/*
 * Immutable reward entry. It records the kind of item (Type), which definition is meant for typed
 * items such as chests, drafts or skins (TypeId), and how many (Count). Products, season rewards
 * and invite gifts hold these, and SkinReceivedItem extends it.
 */
using System;

namespace Lanvedex
{

    public class ReceivedItem {

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public E_ReceivedItemType Type {get; private set;}
        public int TypeId {get; private set;}
        public int Count {get; private set;}

        public override string ToString() {
            return string.Format("[ReceivedItem] Type: {0}, TypeId: {1}, Count: {2}", Type, TypeId, Count);
        }


        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public ReceivedItem(E_ReceivedItemType type, int typeId, int count) {
            Type = type;
            TypeId = typeId;
            Count = count;
        }
    }
}

/*
 * Per-ship record of an owned ship: its own id, its ship type id, its level, and the ids of its
 * skin and skin type. Only Level changes after construction, rising by one per LevelUp call with
 * no upper limit applied here.
 */
namespace Lanvedex
{
    public class ShipInfo {
        
        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public int Id {get; private set;}
        public int TypeId {get; private set;}
        public int Level {get; private set;}
        public int SkinId {get; private set;}
        public int SkinTypeId {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public ShipInfo(int id, int typeId, int level, int skinId, int skinTypeId) {
            Id = id;
            TypeId = typeId;
            Level = level;
            SkinId = skinId;
            SkinTypeId = skinTypeId;
        }

        public void LevelUp() {
            Level++;
        }

    }
}

/*
 * ScriptableObject asset holding layout positions and scale for one ship type: where the ship
 * sits, where the skin starts, passes and ends, the skin scale, and cannon positions. Values are
 * edited in the Unity inspector through private serialized fields and exposed read-only. The
 * CreateAssetMenu attribute adds it under ScriptableObject/ShipData in the Create menu, and
 * ShipTypeResources loads one from each ship type's bundle.
 */
using UnityEngine;

namespace Lanvedex
{
    [CreateAssetMenu(fileName = "ShipData", menuName = "ScriptableObject/ShipData", order = 1)]
    public class ShipData : ScriptableObject {
    
        [SerializeField] private Vector3 shipPosition;
        [Space] [SerializeField] private Vector3 skinStartPosition;
        [SerializeField] private Vector3 skinMiddlePosition;
        [SerializeField] private Vector3 skinEndPosition;
        [SerializeField] private Vector3 skinScale;
        [Space] [SerializeField] private Vector3[] canonPositions;

        public Vector3 ShipPosition {
            get { return shipPosition; }
        }
        public Vector3 SkinStartPosition {
            get { return skinStartPosition; }
        }
        public Vector3 SkinMiddlePosition {
            get { return skinMiddlePosition; }
        }
        public Vector3 SkinEndPosition {
            get { return skinEndPosition; }
        }
        public Vector3 SkinScale {
            get { return skinScale; }
        }
        public Vector3[] CanonPositions {
            // Returns the serialized array itself, so a caller can change its elements.
            get { return canonPositions; }
        }
    }
}

/*
 * Asset holding one tutorial step's layout: the pointer's state, anchored position, anchors and
 * rotation, plus activity flags, positions and anchors for a cloud and a mask, the mask also with
 * a size.
 */
using UnityEngine;

namespace Lanvedex.Tutorial
{
    [CreateAssetMenu(fileName = "StepParam", menuName = "ScriptableObject/StepParam", order = 1)]
    public class StepParam : ScriptableObject
    {
        public E_PointerState pointerState;
        public Vector2 pointerPosition;
        public Vector2 pointerAnchorMin;
        public Vector2 pointerAnchorMax;
        public Vector3 pointerRotation;

        [Space]
        public bool cloudIsActive;
        public Vector2 cloudPosition;
        public Vector2 cloudAnchorMin;
        public Vector2 cloudAnchorMax;

        [Space]
        public bool maskIsActive;
        public Vector2 maskPosition;
        public Vector2 maskSize;
        public Vector2 maskAnchorMin;
        public Vector2 maskAnchorMax;
    }
}

/*
 * Turns a game object into a tagged, layered trigger cell at a grid position, with three collider
 * sizes that can be switched.
 */
using UnityEngine;


namespace Lanvedex.Game
{
    public class Cell : MonoBehaviour
    {
        public enum ColliderSizeType
        {
            Normal, Small, Big
        }

        public const string TAG = "Cell";
        public const int LAYER = 8;
        /// <summary>
        /// Combines layer 1 with LAYER 8, giving 2 | 256 = 258.
        /// </summary>
        public const int LAYER_MASK = 1 << 1 | 1 << LAYER;

        private BoxCollider2D boxCollider;
        private Vector2[] colliderSizes;


        public Pos2 Pos { get; private set; }


        public void Init(Pos2 pos, float width, float height, float offset)
        {
            gameObject.tag = TAG;
            gameObject.layer = LAYER;
            Pos = pos;
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
            boxCollider.isTrigger = true;

            // Slots follow the ColliderSizeType order. With width 1, height 1 and offset 0.2,
            // Small is 0.8 by 0.8 and Big is 1.2 by 1.2.
            colliderSizes = new Vector2[3];
            colliderSizes[0] = new Vector2(width, height);
            colliderSizes[1] = new Vector2(width - offset, height - offset);
            colliderSizes[2] = new Vector2(width + offset, height + offset);
            SetColaderSize(ColliderSizeType.Normal);
        }

        /// <summary>
        /// Init must be called first, because it creates boxCollider and colliderSizes.
        /// </summary>
        public void SetColaderSize(ColliderSizeType colliderSizeType)
        {
            boxCollider.size = colliderSizes[(int)colliderSizeType];
        }
    }
}

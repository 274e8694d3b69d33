/*
 * A chip variant with an extra background object that follows the base chip's lifecycle: shown
 * when visuals reset to normal, hidden when deletion starts, and given the same default or
 * grayscale material as the main sprite. It always reports itself as a trigger.
 */
using UnityEngine;


namespace Lanvedex.Game
{
    public class BuffChip : Chip
    {
        [Space]
        [SerializeField]
        private SpriteRenderer bgSpriteRenderer;
        [SerializeField]
        private GameObject bgGO;


        protected override void ApplyNormal()
        {
            base.ApplyNormal();
            bgGO.SetActive(true);
        }

        public override void PlayDelete()
        {
            base.PlayDelete();
            bgGO.SetActive(false);
        }

        public override void ApplyGrayscale(bool value)
        {
            base.ApplyGrayscale(value);
            bgSpriteRenderer.material = value ? grayscaleMaterial : defaultMaterial;
        }

        public override bool IsTrigger()
        {
            return true;
        }
    }
}

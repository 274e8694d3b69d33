/*
 * A buff chip that cycles its sprite through every base chip sprite while in the normal state.
 * ApplyBaseChipSprite stops the cycle and fixes one sprite. The coroutine handle is cleared when
 * the cycle is stopped or the chip is disabled, so PlayNormal can start it again.
 */
using System.Collections;
using UnityEngine;


namespace Lanvedex.Game
{
    public class ScatterChip : BuffChip
    {
        [Space]
        [SerializeField]
        private Sprite[] baseChipSprites;
        [SerializeField]
        private float speed;

        private Coroutine animationCoroutine;


        private void OnDisable()
        {
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
                animationCoroutine = null;
            }
        }

        public override void PlayNormal()
        {
            base.PlayNormal();
            // The null check stops repeated PlayNormal calls from starting a second cycle.
            if (animationCoroutine == null) animationCoroutine = StartCoroutine(AnimationCoroutine());
        }

        public void ApplyBaseChipSprite(E_ChipType chipType)
        {
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
                animationCoroutine = null;
            }
            // The enum's numeric value indexes the array, so baseChipSprites must follow the
            // E_ChipType order.
            spriteRenderer.sprite = baseChipSprites[(int)chipType];
        }


        private IEnumerator AnimationCoroutine()
        {
            float factor = 0;

            while (true)
            {
                foreach (Sprite sprite in baseChipSprites)
                {
                    spriteRenderer.sprite = sprite;
                    factor = 0;

                    while (factor < 1)
                    {
                        // Each sprite is held for about 1/speed seconds. With speed 4, each sprite
                        // shows for roughly 0.25 s.
                        factor += Time.deltaTime * speed;
                        yield return null;
                    }
                }
            }
        }
    }
}

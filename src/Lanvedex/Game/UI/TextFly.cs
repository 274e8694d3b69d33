/*
 * Floating label that rises by distance from a starting position while fading by an animation
 * curve, then hands its object back to ObjectPool. Show sets the text and target and starts the
 * Animation coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game.UI
{
    public class TextFly : MonoBehaviour
    {
        [SerializeField] private Text text;
        [SerializeField] private Shadow shadow;

        [Space]
        [SerializeField] private AnimationCurve alphaAnimationCurve;
        [SerializeField] private float speed;
        [SerializeField] private float distance;

        public void Show(string text, Vector3 fromPosition)
        {
            this.text.text = text;
            Vector3 toPosition = fromPosition;
            // Target is straight above the start; both are applied as local positions.
            toPosition.y += distance;

            StartCoroutine(Animation(fromPosition, toPosition));
        }

        private IEnumerator Animation(Vector3 fromPosition, Vector3 toPosition)
        {
            float factor = 0;
            Color color = text.color;
            Color shadowColor = shadow.effectColor;

            while (factor < 1)
            {
                // Duration is about 1/speed seconds: with speed 2 the factor reaches 1 after
                // roughly half a second.
                factor += Time.deltaTime * speed;

                transform.localPosition = Vector3.Lerp(fromPosition, toPosition, factor);

                color.a = alphaAnimationCurve.Evaluate(factor);
                text.color = color;

                // The shadow samples the curve at 1.5 times the factor, running ahead of the text;
                // at factor 0.5 it uses the curve's value at 0.75.
                shadowColor.a = alphaAnimationCurve.Evaluate(factor * 1.5f);
                shadow.effectColor = shadowColor;

                yield return null;
            }

            // The object is recycled through the pool rather than destroyed.
            ObjectPool.Recycle(gameObject);
        }
    }
}

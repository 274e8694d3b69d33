/*
 * Moves a pooled object along an arc from one local position to another over several frames, then
 * runs the onAnimationEnded callback, clears its trail and passes the object back to ObjectPool.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Lanvedex.Game
{
    public class Bullet : MonoBehaviour
    {
        public Action onAnimationEnded;

        [SerializeField]
        private float speed = 1;
        [SerializeField]
        private float heighModifier = 0.25f;
        [SerializeField]
        private TrailRenderer trailRenderer;

        private Vector3 fromPosition;
        private Vector3 toPosition;


        public void Shoot(Vector3 fromPosition, Vector3 toPosition)
        {
            this.fromPosition = fromPosition;
            this.toPosition = toPosition;
            StartCoroutine(Flight());
        }

        private IEnumerator Flight()
        {
            Vector3 position = Vector3.zero;
            float factor = 0;
            while (factor < 1)
            {
                // Progress grows by speed per second, so speed 1 takes about one second and speed
                // 2 takes about half a second.
                factor += Time.deltaTime * speed;
                position = Vector3.Lerp(fromPosition, toPosition, factor);
                // The sine of factor times PI is 0 at both ends and 1 at factor 0.5, so the
                // midpoint is lifted by heighModifier.
                position.y += Mathf.Sin(factor * Mathf.PI) * heighModifier;
                transform.localPosition = position;
                yield return null;
            }
            // This runs before the object is recycled, so listeners act while it is still in
            // place.
            onAnimationEnded?.Invoke();
            trailRenderer.Clear();
            ObjectPool.Recycle(gameObject);
        }
    }
}

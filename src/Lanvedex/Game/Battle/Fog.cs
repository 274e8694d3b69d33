/*
 * Moves the object along its local X axis each frame, wrapping from limitX back to -limitX, and
 * randomly shows or hides its mesh at start and after each wrap.
 */
using UnityEngine;

namespace Lanvedex.Game.Battle
{
    public class Fog : MonoBehaviour
    {
        [SerializeField] float speed = 1.0f;
        [SerializeField] float limitX = 0.0f;

        [SerializeField] MeshRenderer meshRenderer = default;

        Vector3 position = Vector3.zero;
      
        private void Start()
        {
            meshRenderer.enabled = Random.value > 0.5f;
        }

        private void Update()
        {
            position = transform.localPosition;

            position.x += Time.deltaTime * speed;

            if (position.x > limitX)
            {
                // With limitX 10, an x past 10 resets to -10, so the object loops over a 20-unit
                // span.
                position.x = -limitX;
                meshRenderer.enabled = Random.value > 0.5f;
            }

            transform.localPosition = position;
        }
    }
}

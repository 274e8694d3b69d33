/*
 * Shows a sprite background at full white and hides it either at once or by fading its alpha from
 * white to zero before deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game
{
    public class OctopusBackground : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;
        public void Show()
        {
            // Stops any running fade so it cannot deactivate the object right after it is shown.
            StopAllCoroutines();
            gameObject.SetActive(true);
            spriteRenderer.color = Color.white;
        }
        public void Hide(bool animation)
        {
            if (animation)
            {
                StartCoroutine(HideCoroutine());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private IEnumerator HideCoroutine()
        {
            Color color = Color.white;
            while (color.a > 0)
            {
                // Alpha drops by 3 per unscaled second, so the fade takes about a third of a
                // second and still runs when Time.timeScale is zero.
                color.a -= Time.unscaledDeltaTime * 3f;
                spriteRenderer.color = color;
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}

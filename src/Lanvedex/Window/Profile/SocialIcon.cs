/*
 * At start, puts the Android sprite into the image and resizes the image to that sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.Profile
{
    public class SocialIcon : MonoBehaviour
    {
        [SerializeField] Image image;
        [Space]
        [SerializeField] Sprite androidSprite;
        [SerializeField] Sprite iosSprite;

        private void Start()
        {
            image.sprite = androidSprite;
            image.SetNativeSize();
        }
    }
}

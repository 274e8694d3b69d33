/*
 * Base for clickable combo banners: when a Button is assigned, a click plays the click sound and
 * then notifies whoever subscribed to onButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.ComboBanner
{
    public abstract class BaseBanner : MonoBehaviour
    {
        public System.Action onButtonClicked;

        [SerializeField]
        private Button button;

        protected void Start()
        {
            // The button is optional; without one the banner never raises onButtonClicked.
            if (button != null)
            {
                button.onClick.AddListener(button_OnClick);
            }
        }

        private void button_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            onButtonClicked?.Invoke();
        }
    }
}

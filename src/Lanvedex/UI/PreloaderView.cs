using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// "Loading..." line shown over a page or window while it waits.
    /// </summary>
    public class PreloaderView : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public void Show(string text)
        {
            this.text.text = text;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Displays loading status: a text label and an image whose fill shows progress.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Start
{
    public class PreloaderView : MonoBehaviour
    {
        [SerializeField] Text statusText;
        [SerializeField] Image fillImage;


        public void SetText(string text)
        {
            statusText.text = text;
        }

        public void SetProgress(float progress)
        {
            // Unity clamps fillAmount to the range 0 to 1, so progress is a fraction.
            fillImage.fillAmount = progress;
        }
    }
}

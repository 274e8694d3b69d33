/*
 * Fills the sibling Text component once at Start with the localized string for the serialized key,
 * or the key itself if missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex
{
    /// <summary>
    /// Компонент локализации текста UI.Text.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField]
        private string localizedKey = "INSERT_KEY_HERE";

        private void Start()
        {
            GetComponent<Text>().text = Singleton<Localization>.Instance.Get(localizedKey);
        }
    }
}

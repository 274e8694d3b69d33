/*
 * Fills a reward entry with the item's icon, scaled by item type, and with its count when a count
 * label is wired.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.Reward
{
    public class ReceivedItemView : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private Text countText;

        public void Init(ReceivedItem receivedItem)
        {
            iconImage.sprite = ReceivedItemResources.GetSprite(receivedItem);
            iconImage.SetNativeSize();

            // The scale is applied after SetNativeSize, so it multiplies the native size: chests
            // shrink to 0.8, skins grow to 1.5, and every other type grows to 1.8.
            switch (receivedItem.Type)
            {
                case E_ReceivedItemType.Chest:
                    iconImage.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
                    break;
                case E_ReceivedItemType.Skin:
                    iconImage.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
                    break;
                default:
                    iconImage.transform.localScale = new Vector3(1.8f, 1.8f, 1.0f);
                    break;
            }

            // The count label is optional, and views without it show only the icon.
            if (countText != null)
            {
                countText.text = "" + receivedItem.Count;
            }
        }
    }
}

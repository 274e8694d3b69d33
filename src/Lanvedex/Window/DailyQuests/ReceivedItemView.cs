/*
 * Shows a daily-quest reward icon and its count, shrinking chest icons more than other rewards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.DailyQuests
{
    public class ReceivedItemView : MonoBehaviour
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text countText;

        public void Init(ReceivedItem receivedItem)
        {
            iconImage.sprite = ReceivedItemResources.GetSprite(receivedItem);
            iconImage.SetNativeSize();
            // After native sizing, chests are drawn at a quarter of their size and every other
            // reward type at 80 percent.
            if (receivedItem.Type == E_ReceivedItemType.Chest)
            {
                iconImage.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            }
            else
            {
                iconImage.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            }
            countText.text = receivedItem.Count.ToString();
        }
    }
}

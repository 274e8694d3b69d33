/*
 * Compact view for countable rewards, showing the icon chosen by the item type's integer value and
 * the gained amount as + N, with no running total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class SmallReceivedItemView : BaseSmallReceivedItemView
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text countText;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            iconImage.sprite = Resources.Load<Sprite>($"ReceivedItemIcons/ReceivedItemIcon_{(int)receivedItem.Type}");
            iconImage.SetNativeSize();
            countText.text = $"+ {receivedItem.Count}";
        }
    }
}
